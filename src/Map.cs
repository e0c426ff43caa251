/*
 * A grid of cells keyed by 2D cell coordinate. Cells are created on first lookup, and eggs are
 * scattered at Start. Other scripts use it through the static instance for world-to-cell
 * conversion, cell queries and the OnHoleDug event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
    public int NUM_EGGS = 30;
    public int MAP_SIZE = 20;

    /// <summary>
    /// Holds only cells that were looked up or given an egg; GetCells returns this live dictionary.
    /// </summary>
    Dictionary<Vector2Int, Cell> cells = new Dictionary<Vector2Int, Cell>();

    public bool drawEggs = true;

    public Grid grid;

    public static Map instance;

    public Action<Vector3Int> OnHoleDug;

    private void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        SpawnEggs();
    }

    public Dictionary<Vector2Int, Cell> GetCells() => cells;

    public void SpawnEggs()
    {
        for (int i = 0; i < NUM_EGGS; i++)
        {
            // The int Range excludes the upper bound, so coordinates run from −MAP_SIZE to
            // MAP_SIZE−1, which gives 40×40 = 1600 cells for 20. Taken cells are retried through
            // i--, so exactly NUM_EGGS distinct cells get eggs. NUM_EGGS must not exceed the cell
            // count, or the loop keeps retrying without end.
            Vector2Int pos = new Vector2Int(UnityEngine.Random.Range(-MAP_SIZE, MAP_SIZE), UnityEngine.Random.Range(-MAP_SIZE, MAP_SIZE));
            var cell = GetCell(pos);
            if (!cell.egg)
            {
                cell.egg = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Every lookup inserts a missing cell, so even cells that are only queried appear in the
    /// dictionary.
    /// </summary>
    public Cell GetCell(Vector2Int pos)
    {
        if (!cells.ContainsKey(pos))
        {
            cells.Add(pos, new Cell());
        }

        return cells[pos];
    }

    public Cell GetCell(Vector3Int pos) => GetCell(pos.ToVector2());

    public Cell GetCellFromWorld(Vector3 pos) => GetCell(GetClosestCell(pos));


    public Vector3 GetClosestCellCenter(Vector3 worldPos)
    {
        Vector3Int cellPos = grid.WorldToCell(worldPos);
        return grid.GetCellCenterWorld(cellPos);
    }

    /// <summary>
    /// WorldToCell returns the cell containing the point.
    /// </summary>
    public Vector3Int GetClosestCell(Vector3 worldPos)
    {
        return grid.WorldToCell(worldPos);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            // Debug key: logs the player's position with its local and world cell conversions.
            var pos = UnityEngine.Object.FindObjectOfType<Player>().transform.position;
            Debug.Log($"Player pos: {pos}, LocalToCell: {grid.LocalToCell(pos)}, {grid.WorldToCell(pos)}");
        }
    }

    /// <summary>
    /// Editor gizmo: draws a cyan sphere at each egg cell.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        if (drawEggs)
        {
            foreach (var cell in cells)
            {
                if (cell.Value.egg)
                {
                    Gizmos.DrawSphere(grid.GetCellCenterWorld(cell.Key.ToVector3()), 0.2f);
                }
            }
        }
    }
}
