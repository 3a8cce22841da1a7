/*
 * Runs a 3x3 tic-tac-toe puzzle whose cells are the first nine children of this object, read row
 * by row. InitPos records the starting board as "O", "X" or null and keeps a copy of it. A tap
 * places an O on an empty cell within 0.5 units, the computer answers with an X in the first empty
 * cell, and CheckColAndLine scans the rows and columns. A finished line is drawn with the
 * LineRenderer, reported to GameControllers and blocks further input, and an X line restores the
 * starting board after half a second. A two-finger touch on a pair of GroupSameTimeClick objects
 * places two O's with no X reply.
 */
using UnityEngine;

public class Tictactoe : MonoBehaviour
{
    /// <summary>
    /// Indexed [row, col] and filled from children 0 to 8 in order.
    /// </summary>
    public SpriteRenderer[,] _arrSpriteRenderer;
    /// <summary>
    /// Holds "O", "X" or null for an empty cell; SpawnO and SpawnX only write to null cells.
    /// </summary>
    public string[,] _nameDraws;
    LineRenderer _lineRenderer;
    public Sprite _spX, _spO;

    /// <summary>
    /// Starting board restored by ResetTicTacToe; a shallow clone is enough because strings are
    /// immutable.
    /// </summary>
    string[,] _cloneNameDraws;
    bool _isSpawn;
    /// <summary>
    /// Set by ShowLine; while true, both tap and two-finger input are ignored.
    /// </summary>
    bool _ischeck;
    public GameObject[] GroupSameTimeClick;

    public GameObject Ttt_X, Ttt_O;
    public RectTransform _rt_Zoe, _rt_You;

    void Start()
    {
        _ischeck = false;
        InitPos();
        _lineRenderer = GetComponent<LineRenderer>();
        _lineRenderer.enabled = false;

        // Places each marker 150 screen pixels to the right of its UI rect, 10 units in front of
        // the camera.
        Ttt_O.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(_rt_You.position.x + 150f, _rt_You.position.y, 10f));
        Ttt_X.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(_rt_Zoe.position.x + 150f, _rt_Zoe.position.y, 10f));
    }

    public void Update()
    {
        if (Input.GetMouseButtonUp(0) && !_ischeck)

        {
            Vector2 tapPosition = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));

            // Cleared so the flag shows whether this tap placed an O; X replies only to a tap that
            // hit an empty cell.
            _isSpawn = false;
            SpawnO(tapPosition);
            if (_isSpawn)
            {
                _isSpawn = false;
                SpawnX();
                // Runs after both the O and the X are placed, so a line made by either move is
                // found in the same scan.
                CheckColAndLine();
            }
        }

        // Needs exactly two touches, and each pair is tested both ways, so it does not matter
        // which finger lands on which object.
        if(Input.GetMouseButton(0) && !_ischeck && Input.touchCount==2)
        {
            Touch mTouch = Input.GetTouch(0);
            Touch mTouch2 = Input.GetTouch(1);
            Vector2 TouchPos1 = Camera.main.ScreenToWorldPoint(mTouch.position);
            Vector2 TouchPos2 = Camera.main.ScreenToWorldPoint(mTouch2.position);
            if(Vector2.Distance(GroupSameTimeClick[0].transform.position,TouchPos1) <0.5f && Vector2.Distance(GroupSameTimeClick[1].transform.position, TouchPos2) < 0.5f ||
                Vector2.Distance(GroupSameTimeClick[0].transform.position, TouchPos2) < 0.5f && Vector2.Distance(GroupSameTimeClick[1].transform.position, TouchPos1) < 0.5f)
            {
                // This runs every frame while the fingers are held, but on later frames the cells
                // are taken, so SpawnO places nothing new.
                SpawnO(GroupSameTimeClick[0].transform.position);
                SpawnO(GroupSameTimeClick[1].transform.position);
                CheckColAndLine();
            }
            if (Vector2.Distance(GroupSameTimeClick[2].transform.position, TouchPos1) < 0.5f && Vector2.Distance(GroupSameTimeClick[3].transform.position, TouchPos2) < 0.5f ||
                Vector2.Distance(GroupSameTimeClick[2].transform.position, TouchPos2) < 0.5f && Vector2.Distance(GroupSameTimeClick[3].transform.position, TouchPos1) < 0.5f)
            {
                SpawnO(GroupSameTimeClick[2].transform.position);
                SpawnO(GroupSameTimeClick[3].transform.position);
                CheckColAndLine();
            }
        }
    }

    void InitPos()
    {
        _arrSpriteRenderer = new SpriteRenderer[3, 3];
        _nameDraws = new string[3, 3];
        int v = 0;
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                // Child v is row*3+col, so the order of the children sets the board layout.
                _arrSpriteRenderer[row, col] = transform.GetChild(v).gameObject.GetComponent<SpriteRenderer>();
                v++;
                if (_arrSpriteRenderer[row, col].enabled)
                {
                    // Any enabled cell that does not show _spO is recorded as X.
                    if (_arrSpriteRenderer[row, col].sprite == _spO)
                    {
                        _nameDraws[row, col] = "O";
                    }
                    else
                    {
                        _nameDraws[row, col] = "X";
                    }
                }
                else
                {
                    _nameDraws[row, col] = null;
                }
            }
        }
        _cloneNameDraws = _nameDraws.Clone() as string[,];
    }

    void ResetTicTacToe()
    {
        _ischeck = false;
        _lineRenderer.enabled = false;
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                if (_cloneNameDraws[row, col] == null)
                {
                    _arrSpriteRenderer[row, col].enabled = false;
                }
                else
                {
                    _arrSpriteRenderer[row, col].enabled = true;
                    if (_cloneNameDraws[row, col] == "O")
                        _arrSpriteRenderer[row, col].sprite = _spO;
                    else
                        _arrSpriteRenderer[row, col].sprite = _spX;
                }
                _nameDraws[row, col] = _cloneNameDraws[row, col];

            }
        }
    }

    void SpawnO(Vector2 pos)
    {
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                // The break leaves only the column loop, so a cell in a later row within 0.5 units
                // of pos can also receive an O.
                if (Vector2.Distance(_arrSpriteRenderer[row, col].transform.position, pos) < 0.5f
                    && _nameDraws[row, col] == null)
                {
                    _arrSpriteRenderer[row, col].enabled = true;
                    _arrSpriteRenderer[row, col].sprite = _spO;
                    _nameDraws[row, col] = "O";
                    _isSpawn = true;
                    break;
                }
            }
        }
    }

    void SpawnX()
    {
        // Lets the inner break stop the outer loop as well, so at most one X is placed, in the
        // first empty cell in row-major order; on a full board nothing changes.
        bool isSpawnX = false;
        for (int row = 0; row < 3; row++)
        {
            if (isSpawnX)
                break;
            for (int col = 0; col < 3; col++)
            {
                if (_nameDraws[row, col] == null)
                {
                    isSpawnX = true;
                    // Thực hiện spawn X
                    _arrSpriteRenderer[row, col].enabled = true;
                    _arrSpriteRenderer[row, col].sprite = _spX;
                    _nameDraws[row, col] = "X";
                    break;
                }
            }
        }
    }

    void CheckColAndLine()
    {
        // a collects column i and b collects row i. A null cell adds nothing to the string, so a
        // line with an empty cell is shorter than three characters and cannot match; for example
        // O, empty, O gives "OO".
        string a = "";
        string b = "";
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                a += _nameDraws[j, i];// Check cột
                b += _nameDraws[i, j];// Check hàng
                if (j == 2)
                {
                    if (a.Equals("XXX"))
                    {
                        ShowLine(_arrSpriteRenderer[0, i].transform.position, _arrSpriteRenderer[2, i].transform.position, false);
                    }
                    if (a.Equals("OOO"))
                    {
                        ShowLine(_arrSpriteRenderer[0, i].transform.position, _arrSpriteRenderer[2, i].transform.position, true);
                    }
                    a = "";
                    if (b.Equals("XXX")) //Check Hàng
                    {
                        ShowLine(_arrSpriteRenderer[i, 0].transform.position, _arrSpriteRenderer[i, 2].transform.position, false);
                    }
                    if (b.Equals("OOO"))
                    {
                        ShowLine(_arrSpriteRenderer[i, 0].transform.position, _arrSpriteRenderer[i, 2].transform.position, true);
                    }
                    b = "";
                }
            }

        }

    }

    /// <summary>
    /// _isWin is true for an O line. The line is drawn from the first cell to the last cell of the
    /// matched row or column.
    /// </summary>
    void ShowLine(Vector2 startPos, Vector2 endPos, bool _isWin)
    {
        _ischeck = true;
        _lineRenderer.enabled = true;

        _lineRenderer.SetPosition(0, startPos);
        _lineRenderer.SetPosition(1, endPos);
        // Renderer.material returns this renderer's own material instance, so the colour change
        // affects only this board.
        var mat = _lineRenderer.material;
        if (_isWin)
        {
            mat.color = new Color(0.21176471f, 0.8784314f, 1f,1f);
            // The effect is centred on the middle cell, cell [1, 1].
            GameControllers.Instance.EffectCheck(true, _arrSpriteRenderer[1, 1].transform.position,true);
        }
        else
        {
            mat.color = Color.red;
            GameControllers.Instance.EffectCheck(false, _arrSpriteRenderer[1, 1].transform.position,true);
            // Only an X line schedules a reset; after an O line _ischeck stays true, and no code
            // in this class clears it.
            Invoke("ResetTicTacToe", 0.5f);
        }


        _lineRenderer.material = mat;
    }
}
