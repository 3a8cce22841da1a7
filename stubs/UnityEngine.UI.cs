// A plain stand-in for the engine's UI buttons, scrollbar and text, as far as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI;

public class Button : Behaviour
{
    public class ButtonClickedEvent
    {
        readonly List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(call => call());
    }

    public ButtonClickedEvent onClick = new ButtonClickedEvent();
    public bool interactable = true;

    // Listeners added by code are not copied with a prefab, as in the engine.
    internal override Component Copy()
    {
        var b = (Button)base.Copy();
        b.onClick = new ButtonClickedEvent();
        return b;
    }
}

public class Scrollbar : Behaviour
{
    public float value;
}

public class Text : Behaviour
{
    public string text;
}
