/*
 * Defines the world cell size of 3 by 2 by 3 units and converts between world positions, cell
 * coordinates and lane numbers. The block bounds helpers turn a size in cells into Unity Bounds
 * for colliders and gizmos.
 */
using UnityEngine;

public static class WorldConstants
{
    public static Vector3 CellSize { get { return new Vector3(CellWidth, CellHeight, CellDepth); } }
    public static Vector3 CellSpanInWorld => CellSize;
    public const int ChunkBorderCellDepth = 4;
    public const float HalfCellDepth = CellDepth / 2;
    public const float CellWidth = 3; 
    public const float CellHeight = 2;
    public const float CellDepth = 3;

    public static int GetLanePosition(float worldX)
    {
        // Example: x 4.4 gives 4.4 / 3 ≈ 1.47, which rounds to lane 1; x -3 gives lane -1.
        return Mathf.RoundToInt(worldX / CellWidth);
    }

    public static Vector3 WorldFromCellPosition(Vector3i cell) 
    {
        return new Vector3(cell.x * CellWidth, cell.y * CellHeight, cell.z * CellDepth);
    }

    public static Vector3 WorldFromCellPosition(Vector3 cell) 
    {
        return new Vector3(cell.x * CellWidth, cell.y * CellHeight, cell.z * CellDepth);
    }

    public static Vector3i CellFromWorldPositionRounded(Vector3 p)
    {
        return new Vector3i(Mathf.RoundToInt(p.x / CellWidth), Mathf.RoundToInt(p.y / CellHeight), Mathf.RoundToInt(p.z / CellDepth));
    }

    /// <summary>
    /// The result is not rounded, so it keeps fractional cell positions.
    /// </summary>
    public static Vector3 CellFromWorldPosition(Vector3 p)
    {
        return new Vector3(p.x / CellWidth, p.y / CellHeight, p.z / CellDepth);
    }

    public static Bounds GetBlockLocalBounds(Vector3i cellDimensions)
    {
        var position = Vector3.zero;
        var dimensions = WorldFromCellPosition(cellDimensions);

        position += dimensions * 0.5f;
        // Example: 3 by 2 by 4 cells spans 9 by 4 by 12 units; the center starts at (4.5, 2, 6),
        // and x moves back 1.5 to 3, so the box runs from x -1.5 to 7.5.
        position.x -= HalfCellDepth;
        
        return new Bounds(position, dimensions);
    }

    public static Bounds GetBlockWorldBounds(Vector3 position, Vector3i cellDimensions)
    {
        var dimensions = WorldFromCellPosition(cellDimensions);

        position += dimensions * 0.5f;
        position.x -= HalfCellDepth;
        
        return new Bounds(position, dimensions);
    }
}
