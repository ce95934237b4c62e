/*
 * Records one cell's type index, grid position, generation and power, which starts at the type's
 * StartPower plus a mutation offset. Type settings are read from World.Instance, so it must exist
 * before construction.
 */
using UnityEngine;

public class CellState
{
    public int CellID, Generation;
    public float Power;
    public int x, y;
    public Cell properties => World.Instance.CellTypes[CellID];
    public CellState(int CellID, int x, int y, float PowerMutation, int Generation)
    {
        this.CellID = CellID;
        this.x = x;
        this.y = y;
        this.Generation = Generation;
        Power = properties.StartPower + PowerMutation;
    }

    /// <summary>
    /// Index picks an offset from World.faceChecks, and positions outside the world return null.
    /// </summary>
    public CellState GetNeighbours(int Index)
    {
        Vector2Int faceCheck = new (x + World.faceChecks[Index].x, y + World.faceChecks[Index].y);
        if (!World.Instance.IsCellInWorld(faceCheck.x, faceCheck.y))
            return null;
        return World.Instance.GetCellAt(faceCheck.x, faceCheck.y);
    }

}
