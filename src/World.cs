/*
 * Runs a grid simulation on a WorldSize by WorldSize array of CellState objects, loaded from the
 * colours of a map texture, and draws the grid as one scaled texture. Start registers the
 * singleton, loads the map and starts the Tick coroutine. Each tick lets every active cell try to
 * spread into its eight neighbours unless Paused, then rebuilds the texture from each cell's
 * colour, which OnGUI draws with the current zoom and offsets. Update polls the keyboard and mouse
 * to pan, zoom, restart, toggle War or Paused, and seed a colony of IDs 3 to 12 on a random land
 * cell. The Land list holds the positions of loaded ID 1 cells; seeding and spreading remove
 * positions from it, and Restart clears it before LoadMap refills it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class World : MonoBehaviour
{
    /// <summary>
    /// Seconds waited between simulation passes in Tick. It is read again on every pass, so a
    /// change takes effect from the next wait.
    /// </summary>
    public float TickSpeed;
    /// <summary>
    /// Side length of the square world in cells; WorldMap, the texture, the window size and the
    /// starting offsets and zoom are all derived from it. WorldMap is sized from it when the
    /// instance is created, so changing it afterwards leaves the array and the loops disagreeing.
    /// </summary>
    public static int WorldSize = 512;

    /// <summary>
    /// Positions of cells that LoadMap found as ID 1 and that have not yet been seeded or claimed.
    /// The number keys pick seed sites from it, so it has to stay in step with WorldMap.
    /// </summary>
    private List<Vector2Int> Land = new List<Vector2Int>();

    /// <summary>
    /// Rendered view of WorldMap, one pixel per cell, rebuilt each tick by UpdateWorld and drawn by
    /// OnGUI.
    /// </summary>
    private Texture2D WorldTexture;
    /// <summary>
    /// Source image for LoadMap: pixel (x, y) picks the type of cell (x, y) by matching CellTypes
    /// LoadColour values, and it is read at every coordinate from 0 to WorldSize - 1 on both axes.
    /// </summary>
    public Texture2D Map;

    /// <summary>
    /// Indexed by cell ID. ID 1 is listed in Land and is what colonies claim, ID 2 is the fallback
    /// for unmatched map colours, and IDs 3 to 12 are the colonies that CellBehavior spreads. An
    /// unmatched pixel makes LoadMap read entries 1 to 12, so the array needs at least 13 entries.
    /// </summary>
    public Cell[] CellTypes;

    /// <summary>
    /// Indexed [x, y]. Every entry is replaced by LoadMap before Tick starts, and CheckActiveCells
    /// and UpdateWorld dereference each entry, so no entry may be null while the coroutine runs.
    /// </summary>
    public CellState[,] WorldMap = new CellState[WorldSize, WorldSize];

    /// <summary>
    /// Added to the screen size in OnGUI, so more negative values shrink the drawn map. GetInputs
    /// keeps it at or above -WorldSize but sets no upper limit.
    /// </summary>
    private int zoom;
    public int movespeed = 5;
    public int sensitivity = 25;
    /// <summary>
    /// Pixel shifts of the drawn map's origin in GUI coordinates, changed by the arrow keys.
    /// </summary>
    private int xoffset;
    private int yoffset;
    /// <summary>
    /// When true, colonies may also take Invadable cells of lower Power, not just ID 1 land.
    /// </summary>
    public bool War;
    /// <summary>
    /// Stops cell behaviour only; Tick still rebuilds the texture on every pass.
    /// </summary>
    public bool Paused;

    private static World _instance;
    /// <summary>
    /// Set only in Start, so a script that reads it before this component's Start runs gets null.
    /// </summary>
    public static World Instance { get { return _instance; } }

    /// <summary>
    /// The map is loaded before the coroutine starts because the very first pass of Tick reads
    /// every WorldMap entry.
    /// </summary>
    private void Start()
    {
        // Keeps the first World registered as Instance; a later one destroys its own GameObject.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }

        War = false;
        Paused = false;

        // With WorldSize 512 both offsets start at -64, moving the drawn map 64 pixels up and to
        // the left of where zoom alone would put it.
        xoffset = -WorldSize / 8;
        yoffset = -WorldSize / 8;

        // Starts at -256 for a 512 world; with the offsets above, the first frame draws the map
        // with its corner at 128 - 64 = 64 on each axis.
        zoom = -WorldSize / 2;

        WorldTexture = new Texture2D(WorldSize, WorldSize);
        // Point filtering keeps each cell a hard-edged square when OnGUI scales the texture,
        // instead of blending the colours of neighbouring cells.
        WorldTexture.filterMode = FilterMode.Point;

        // The texture starts blank; its pixels are first filled by UpdateWorld on the first pass
        // of Tick.
        WorldTexture.Apply();
        LoadMap();

        // Windowed, 512 by 512 for the default size. OnGUI computes its rectangle from
        // Screen.width and Screen.height, so this size is the base of the zoom arithmetic.
        Screen.SetResolution(WorldSize, WorldSize, false);

        // One coroutine drives the whole simulation, and it is started last so that WorldMap is
        // fully populated first.
        StartCoroutine(Tick());
    }
    /// <summary>
    /// Rebuilds the world from Map, wiping all colonies; zoom, offsets, War and Paused keep their
    /// current values.
    /// </summary>
    private void Restart()
    {
        // The old texture is not collected by itself, so each restart would keep one more.
        Destroy(WorldTexture);
        WorldTexture = new Texture2D(WorldSize, WorldSize);

        // LoadMap appends to Land without clearing it, so without this every restart would add a
        // second copy of each land position and keep positions that were claimed before the
        // restart.
        Land.Clear();

        WorldTexture.filterMode = FilterMode.Point;

        WorldTexture.Apply();
        // LoadMap overwrites every WorldMap entry, so the array itself needs no reset.
        LoadMap();
    }
    private void GenerateWorld()
    {
        for (int i = 0; i < WorldSize; i++)
        {
            for (int j = 0; j < WorldSize; j++)
            {
                if (Random.Range(0, 6) == 1)
                {
                    WorldMap[i, j] = new CellState(2, i, j, 0, 0);
                }
                else
                {
                    WorldMap[i, j] = new CellState(1, i, j, 0, 0);
                    Land.Add(new Vector2Int(i, j));
                }
            }
        }
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// The first of CellTypes 1 to 12 whose LoadColour equals the pixel decides the cell, checked
    /// in ascending ID order, and any pixel with no match becomes ID 2. Only ID 1 cells are added
    /// to Land, and every cell starts with 0 as its fourth and fifth CellState arguments.
    /// </summary>
    private void LoadMap()
    {
        for (int i = 0; i < WorldSize; i++)
        {
            for (int j = 0; j < WorldSize; j++)
            {
                // The pixel's alpha is replaced by 1, so only red, green and blue come from the
                // map, and a match also needs the LoadColour alpha to be 1. Example: a map pixel
                // (0.2, 0.5, 0.1, 0.3) is compared as (0.2, 0.5, 0.1, 1).
                Color col = new Color(Map.GetPixel(i, j).r, Map.GetPixel(i, j).g, Map.GetPixel(i, j).b, 1f);
                // Because the chain stops at the first match, if two types share a LoadColour the
                // lower ID is used.
                if (col == CellTypes[1].LoadColour)
                {
                    WorldMap[i, j] = new CellState(1, i, j, 0, 0);
                    Land.Add(new Vector2Int(i, j));
                }
                else if (col == CellTypes[2].LoadColour)
                    WorldMap[i, j] = new CellState(2, i, j, 0, 0);
                else if (col == CellTypes[3].LoadColour)
                    WorldMap[i, j] = new CellState(3, i, j, 0, 0);
                else if (col == CellTypes[4].LoadColour)
                    WorldMap[i, j] = new CellState(4, i, j, 0, 0);
                else if (col == CellTypes[5].LoadColour)
                    WorldMap[i, j] = new CellState(5, i, j, 0, 0);
                else if (col == CellTypes[6].LoadColour)
                    WorldMap[i, j] = new CellState(6, i, j, 0, 0);
                else if (col == CellTypes[7].LoadColour)
                    WorldMap[i, j] = new CellState(7, i, j, 0, 0);
                else if (col == CellTypes[8].LoadColour)
                    WorldMap[i, j] = new CellState(8, i, j, 0, 0);
                else if (col == CellTypes[9].LoadColour)
                    WorldMap[i, j] = new CellState(9, i, j, 0, 0);
                else if (col == CellTypes[10].LoadColour)
                    WorldMap[i, j] = new CellState(10, i, j, 0, 0);
                else if (col == CellTypes[11].LoadColour)
                    WorldMap[i, j] = new CellState(11, i, j, 0, 0);
                else if (col == CellTypes[12].LoadColour)
                    WorldMap[i, j] = new CellState(12, i, j, 0, 0);
                else
                    WorldMap[i, j] = new CellState(2, i, j, 0, 0);
            }
        }
    }

    /// <summary>
    /// Polled once per frame from Update. Camera keys use GetKey and act on every frame they are
    /// held, while the action keys use GetKeyDown and act once per press.
    /// </summary>
    private void GetInputs()
    {
        float scroll = Input.GetAxisRaw("Mouse ScrollWheel");

        // Each wheel notch moves zoom by sensitivity. Example: from -256 one notch up gives -231,
        // and OnGUI's width grows from 512 to (512 - 231) * 2 = 562.
        if (scroll > 0)
            zoom += sensitivity;
        if (scroll < 0)
            zoom -= sensitivity;

        // Only a lower bound is kept; at -WorldSize with a 512-wide screen, OnGUI's width becomes
        // (512 - 512) * 2 = 0.
        if (zoom < -WorldSize)
            zoom = -WorldSize;

        // Held keys move the offset by movespeed pixels per frame, so the pan speed follows the
        // frame rate. Each arrow moves the drawn image the opposite way: Left adds to xoffset and
        // pushes the image right, and Down lowers yoffset and lifts it up.
        if (Input.GetKey(KeyCode.LeftArrow))
            xoffset += movespeed;
        if (Input.GetKey(KeyCode.RightArrow))
            xoffset -= movespeed;
        if (Input.GetKey(KeyCode.DownArrow))
            yoffset -= movespeed;
        if (Input.GetKey(KeyCode.UpArrow))
            yoffset += movespeed;
        // The else-if chain lets only one of these three act in a frame, with R taking precedence
        // when several are pressed together.
        if (Input.GetKeyDown(KeyCode.R))
            Restart();
        else if (Input.GetKeyDown(KeyCode.W))
            War = !War;
        else if (Input.GetKeyDown(KeyCode.P))
            Paused = !Paused;

        // Random.Range(0, 0) returns 0, so without this guard an empty Land would make Land[0]
        // throw.
        if (Land.Count > 0)
        {
            // Keys 1 to 9 and then 0 seed IDs 3 to 12 in that order on a random land cell, with 0
            // as the fourth and fifth arguments. Each branch returns, so at most one seed is
            // placed per frame.
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                int rand = Random.Range(0, Land.Count);

                // Random.Range with int bounds excludes the upper bound, so rand is always a valid
                // index here.
                Vector2Int newPos = Land[rand];

                // Replaces the chosen land cell with a new colony cell at the same position.
                EditCell(newPos.x, newPos.y, 3, 0, 0);

                // Positions in Land are distinct, so removing by value takes out exactly the
                // chosen entry, and the same site cannot be seeded twice.
                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 4, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 5, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 6, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 7, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 8, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 9, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 10, 0, 0);

                Land.Remove(newPos);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 11, 0, 0);

                Land.Remove(newPos);
                return;
            }
            // Seeds ID 12. This is the last branch, so no return is needed after it.
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                int rand = Random.Range(0, Land.Count);

                Vector2Int newPos = Land[rand];

                EditCell(newPos.x, newPos.y, 12, 0, 0);

                Land.Remove(newPos);
            }
        }
    }

    /// <summary>
    /// All input is handled per frame here, while the simulation runs on Tick's own schedule.
    /// </summary>
    private void Update()
    {
        GetInputs();
    }

    /// <summary>
    /// Replaces the CellState object rather than changing it, so a reference held to the old object
    /// keeps the old values. Coordinates outside the world are ignored without error; with
    /// WorldSize 512, EditCell(512, 0, ...) does nothing.
    /// </summary>
    private void EditCell(int x, int y, int newID, float PowerMutation, int Gen)
    {
        if (IsCellInWorld(x, y))
        {
            WorldMap[x, y] = new CellState(newID, x, y, PowerMutation, Gen);
        }
    }

    /// <summary>
    /// Returns null for any coordinate outside 0 to WorldSize - 1, so callers have to check for
    /// null before reading the result.
    /// </summary>
    public CellState GetCellAt(int x, int y)
    {
        if (!IsCellInWorld(x, y))
        {
            return null;
        }
        return WorldMap[x, y];
    }
    /// <summary>
    /// Valid coordinates run from 0 to WorldSize - 1 on each axis; for 512, (511, 511) is inside
    /// and (512, 0) is not.
    /// </summary>
    public bool IsCellInWorld(int x, int y)
    {
        if (x < 0 || x >= WorldSize || y < 0 || y >= WorldSize)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// The order matters to CellBehavior. Indices 0 to 3 are the four orthogonal steps and 4 to 7
    /// are the diagonals, and the rate split there falls between them.
    /// </summary>
    public readonly static Vector2Int[] faceChecks =
    {
        new Vector2Int(0,1), new Vector2Int(0,-1),
        new Vector2Int(-1,0), new Vector2Int(1,0),

        new Vector2Int(-1,1), new Vector2Int(1,1),
        new Vector2Int(1,-1), new Vector2Int(-1,-1)
   };

    /// <summary>
    /// Runs for the life of the component. Each pass runs the behaviour of every active cell
    /// (skipped while Paused), then rebuilds the texture, then waits TickSpeed seconds, so the time
    /// a pass takes is added to the wait.
    /// </summary>
    private IEnumerator Tick()
    {
        while (true)
        {
            if(!Paused)
            CheckActiveCells();

            // Runs even while paused, so a Restart or a seed made during a pause still shows on
            // screen.
            UpdateWorld();

            yield return new WaitForSeconds(TickSpeed);
        }
    }

    /// <summary>
    /// Visits each column x in order and, within it, each row y upward, changing WorldMap in place.
    /// A cell claimed ahead of the scan (a larger x, or the same x and a larger y) is reached later
    /// in the same pass and, if its type is active, can spread again within that pass; one claimed
    /// behind the scan waits for the next tick. At 512 by 512 that is 262,144 cells per pass.
    /// </summary>
    private void CheckActiveCells()
    {
        for (int x = 0; x < WorldSize; x++)
        {
            for (int y = 0; y < WorldSize; y++)
            {
                // Cells whose properties are not marked active are left unchanged in this pass.
                if (WorldMap[x, y].properties.IsActive)
                    CellBehavior(WorldMap[x, y]);
            }
        }
    }

    /// <summary>
    /// IDs 3 to 12 each run the same rule and write their own ID into what they claim. For each of
    /// the eight faceChecks neighbours that passes the type test, one roll decides a claim, and a
    /// claim replaces the neighbour with this cell's ID, its Power plus an occasional bonus as the
    /// fourth argument, and Generation + 1.
    /// </summary>
    private void CellBehavior(CellState CurrentCell)
    {
        switch (CurrentCell.CellID)
        {
            case 3:
                // In war the target may be land or any Invadable cell, including another colony,
                // but only when this cell's Power is strictly greater; equal Power never claims.
                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        // Directions for which GetNeighbours(i) returns null are skipped.
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    // Indices 0 to 3 of faceChecks are the four orthogonal
                                    // neighbours and take the 1-in-30 roll; the four diagonals, 4
                                    // to 7, take the 1-in-15 roll, so each diagonal is claimed
                                    // twice as often per tick as each orthogonal neighbour.
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    // Per pass, an orthogonal neighbour is claimed 1 time in 30,
                                    // and a claim that also carries the bonus happens 1 time in 30
                                    // * 50 = 1500.
                                    if (Rand == 1)
                                    {
                                        // Each claim has a 1-in-50 chance of a bonus drawn as
                                        // Random.Range(1f, 2f) / 10f, which lies between 0.1 and
                                        // 0.2. Example: a cell of Power 1.0 usually passes 1.0 to
                                        // the claimed cell, and 1 time in 50 passes between 1.1
                                        // and 1.2.
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        // The neighbour's own coordinates are passed, so the new
                                        // cell takes the neighbour's slot.
                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        // Removes the position by value with a linear search
                                        // through Land. A War target that is an Invadable colony
                                        // was never listed, and then nothing is removed.
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    // Outside war only ID 1 land can be claimed, with no Power comparison, using
                    // the same rolls and bonus as above.
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
            break;
            // ID 4 is seeded by key 2; the rule matches ID 3 except for the ID written into
            // claimed cells.
            case 4:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 5 is seeded by key 3.
            case 5:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 6 is seeded by key 4.
            case 6:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 7 is seeded by key 5.
            case 7:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 8 is seeded by key 6.
            case 8:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 9 is seeded by key 7.
            case 9:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 10 is seeded by key 8.
            case 10:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 11 is seeded by key 9.
            case 11:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // ID 12 is seeded by key 0.
            case 12:

                if (War)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null)
                        {
                            if (CurrentCell.GetNeighbours(i).CellID == 1 || CurrentCell.GetNeighbours(i).properties.Invadable)
                            {
                                if (CurrentCell.Power > CurrentCell.GetNeighbours(i).Power)
                                {
                                    int Rand;
                                    if (i < 4)
                                        Rand = Random.Range(0, 30);
                                    else
                                        Rand = Random.Range(0, 15);

                                    if (Rand == 1)
                                    {
                                        int Chance = Random.Range(0, 50);

                                        float PowerBonus = 0;

                                        if (Chance == 1)
                                            PowerBonus = Random.Range(1f, 2f) / 10f;

                                        EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                        Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if (CurrentCell.GetNeighbours(i) != null && CurrentCell.GetNeighbours(i).CellID == 1)
                        {
                            int Rand;
                            if (i < 4)
                                Rand = Random.Range(0, 30);
                            else
                                Rand = Random.Range(0, 15);
                            if (Rand == 1)
                            {
                                int Chance = Random.Range(0, 50);

                                float PowerBonus = 0;

                                if (Chance == 1)
                                    PowerBonus = Random.Range(1f, 2f) / 10f;

                                EditCell(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y, CurrentCell.CellID, CurrentCell.Power + PowerBonus, CurrentCell.Generation + 1);
                                Land.Remove(new Vector2Int(CurrentCell.GetNeighbours(i).x, CurrentCell.GetNeighbours(i).y));
                            }
                        }
                    }
                }
                break;
            // IDs 1, 2 and any ID above 12 never spread, even if their type is marked active.
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the whole image each tick from each cell's properties colour, one Color32 per cell:
    /// 512 * 512 = 262,144 entries at the default size.
    /// </summary>
    private void UpdateWorld()
    {
        Color32[] pixels = new Color32[WorldSize * WorldSize];

        for (int x = 0; x < WorldSize; x++)
        {
            for (int y = 0; y < WorldSize; y++)
            {
                    // SetPixels32 reads the array row by row from the bottom, so index y *
                    // WorldSize + x puts cell (x, y) at texture pixel (x, y), the same orientation
                    // LoadMap read from Map. Example: cell (3, 2) goes to index 2 * 512 + 3 =
                    // 1027.
                    pixels[y * WorldSize + x] = WorldMap[x, y].properties.color;
            }
        }

        SetWorldTexture(pixels);
    }

    /// <summary>
    /// The array length has to equal the texture's width times height, which holds while both the
    /// texture and the array are WorldSize squared.
    /// </summary>
    private void SetWorldTexture(Color32[] pixels)
    {
        WorldTexture.SetPixels32(pixels);
        // Apply uploads the changed pixels, so the next OnGUI draw shows them.
        WorldTexture.Apply();
    }

    /// <summary>
    /// Unity may call this several times per frame for different GUI events; it only draws the
    /// latest texture and changes no state.
    /// </summary>
    private void OnGUI()
    {
        // With zoom -256, no offsets, and a 512 by 512 screen, the rectangle starts at (128, 128)
        // and is 512 wide: (512 - 256) * 2. The offsets move the origin only.
        // ScaleToFit keeps the square aspect inside that rectangle.
        GUI.DrawTexture(new Rect(-zoom / 2 + xoffset, -zoom / 2 + yoffset, (Screen.width + zoom) * 2, (Screen.height + zoom) * 2), WorldTexture, ScaleMode.ScaleToFit);
    }
}
