/*
 * Serializable settings for one cell type, looked up by CellState through its CellID.
 */
using UnityEngine;
[System.Serializable]
public class Cell
{
    public string Name;
    public float StartPower;
    public bool Invadable;
    public bool IsActive;
    public Color color, LoadColour;
}
