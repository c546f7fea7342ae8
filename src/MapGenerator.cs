/*
 * Generates a random minefield on Start. A MapData grid is filled with Empty, then mines, junk and
 * treasure are planted in empty cells in that order. Each cell gets a random horizontal jitter,
 * and OnMapGenerated is raised. PopulateMap then casts a ray down for each non-empty cell, spawns
 * the matching prefab just under the ground and raises OnMapPopulated with the spawned objects.
 * The Prefabs array is indexed by FieldType value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// Empty is -1, so Mine, Junk and Treasure are 0, 1 and 2, which are also their Prefabs
    /// indices.
    /// </summary>
    public enum FieldType { Empty = -1, Mine, Junk, Treasure }

    public static Action<MapData> OnMapGenerated;
    public static Action<List<GameObject>> OnMapPopulated;

    [SerializeField]
    private int MapWidth = 20;
    [SerializeField]
    private int MapHeight = 20;
    [SerializeField]
    private float Spacing = 2;
    [SerializeField]
    private Vector2 OffsetMax = new Vector2(0.5f, 0.5f);
    [SerializeField]
    [Range(0, 1)]
    private float OffsetWeight = 1;

    [SerializeField]
    private int MineAmount = 80;
    [SerializeField]
    private int JunkAmount = 20;
    [SerializeField]
    private int TreasureAmount = 2;

    [SerializeField]
    private LayerMask GroundMask;
    [SerializeField]
    private float RaycastHeight = 20;
    [SerializeField]
    private float SpawnDepth = 1.5f;

    [SerializeField]
    private GameObject[] Prefabs;

    [SerializeField]
    private bool ShowRange = true;
    [SerializeField]
    private bool ShowMapData = false;

    private MapData _mapData;

    private void Start()
    {
        GenerateMapData();
        PopulateMap();
    }

    private void GenerateMapData()
    {
        _mapData = new MapData(MapWidth, MapHeight);

        // A cell never takes a second type, so earlier types keep their cells. The defaults need
        // 80 + 20 + 2 = 102 of 20 × 20 = 400 cells.
        _mapData.PlantAmount(FieldType.Mine, MineAmount);
        _mapData.PlantAmount(FieldType.Junk, JunkAmount);
        _mapData.PlantAmount(FieldType.Treasure, TreasureAmount);

        _mapData.GenerateOffsets(OffsetMax.x, OffsetMax.y);

        // MapData is a struct, but its copies share the Fields and Offsets arrays, so listeners
        // see the same grid that PopulateMap uses.
        OnMapGenerated?.Invoke(_mapData);
    }
    private void PopulateMap()
    {
        List<GameObject> _spawnedGameObjects = new List<GameObject>();
        for (int x = 0; x < _mapData.Fields.GetLength(0); x++)
        {
            for (int y = 0; y < _mapData.Fields.GetLength(1); y++)
            {
                if (_mapData.GetFieldAt(x, y) == FieldType.Empty)
                    continue;

                // Populate returns null when the ray finds no ground, and that null is added to
                // the list.
                _spawnedGameObjects.Add(Populate(x, y));
            }
        }
        OnMapPopulated?.Invoke(_spawnedGameObjects);
    }

    private GameObject Populate(int x, int y)
    {
        // With Spacing 2, cell (3,4), offset (0.3,0,-0.2) and weight 1, the ray starts at origin +
        // (6.3, RaycastHeight, 7.8).
        Vector3 _spawnPosition = transform.position +
                                new Vector3(x * Spacing, RaycastHeight, y * Spacing) +
                                _mapData.Offsets[x, y] * OffsetWeight;

        if (!Physics.Raycast(_spawnPosition, Vector3.down, out RaycastHit _hit, 255f, GroundMask))
        {
            Debug.LogWarning($"Couldn't populate map at {_spawnPosition}({x}:{y}) with the {FieldTypeToPrefab(_mapData.Fields[x, y])}");
            return null;
        }

        // The object sits SpawnDepth below the ground hit, so it is buried.
        _spawnPosition.y = _hit.point.y - SpawnDepth;

        return Instantiate(FieldTypeToPrefab(_mapData.Fields[x, y]), _spawnPosition, Quaternion.identity, transform);
    }

    /// <summary>
    /// Empty (-1) would be out of range here; PopulateMap skips empty cells before this is reached.
    /// </summary>
    private GameObject FieldTypeToPrefab(int fieldTypeIndex)
    {
        return Prefabs[fieldTypeIndex];
    }
    private GameObject FieldTypeToPrefab(FieldType type)
    {
        return FieldTypeToPrefab((int)type);
    }

    private void OnDrawGizmos()
    {
        if (ShowRange)
        {
            // The grid runs in +x/+z from the origin, so the box centre is half its size away.
            // With 20 cells at spacing 2 it is offset by (20,0,20).
            Vector3 _center = transform.position + new Vector3(MapWidth * Spacing, 0, MapHeight * Spacing) * 0.5f;
            Vector3 _size = new Vector3(MapWidth * Spacing, 0, MapHeight * Spacing);

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(_center, _size);
        }
        // Before Start, _mapData is the default struct with null arrays; DrawGizmos returns early
        // in that case.
        if (ShowMapData)
            _mapData.DrawGizmos(transform.position, Spacing, OffsetWeight);
    }

    public struct MapData
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public int[,] Fields { get; private set; }
        public Vector3[,] Offsets { get; private set; }

        public MapData(int width, int height)
        {
            Width = width;
            Height = height;

            // Every cell is set to Empty explicitly, because the int default 0 would read as Mine.
            Fields = new int[width, height];
            Offsets = new Vector3[width, height];

            for (int x = 0; x < Fields.GetLength(0); x++)
                for (int y = 0; y < Fields.GetLength(1); y++)
                    Fields[x, y] = (int)FieldType.Empty;
        }

        /// <summary>
        /// x and z are drawn from [-max, max]; y stays 0. Empty cells get offsets too.
        /// </summary>
        public void GenerateOffsets(float maxOffsetX, float maxOffsetY)
        {
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    Offsets[x, y] = new Vector3(UnityEngine.Random.Range(-maxOffsetX, maxOffsetX), 0, UnityEngine.Random.Range(-maxOffsetY, maxOffsetY));
        }

        /// <summary>
        /// The integer Random.Range excludes its maximum, so the cell is always inside the grid. An
        /// occupied cell returns false unless overrideNonEmpty is set.
        /// </summary>
        public bool Plant(FieldType type, bool overrideNonEmpty = false)
        {
            int _randX = UnityEngine.Random.Range(0, Width);
            int _randY = UnityEngine.Random.Range(0, Height);

            if (!overrideNonEmpty && GetFieldAt(_randX, _randY) != FieldType.Empty)
                return false;

            Fields[_randX, _randY] = (int)type;

            return true;
        }
        public void PlantAmount(FieldType type, int amount)
        {
            // Each placement calls Plant at most 1000 times. If all calls fail, _attempts ends at
            // -1, the warning is logged and that item is skipped, so fewer than amount can be
            // planted.
            for (int i = amount; i > 0; i--)
            {
                int _attempts = 999;
                while (Plant(type) == false && _attempts-- > 0) ;

                if (_attempts < 0)
                {
                    Debug.LogWarning($"Plant amount failed after 999 tries");
                }
            }
        }

        public FieldType GetFieldAt(int x, int y)
        {
            return (FieldType)Fields[x, y];
        }

        public void DrawGizmos(Vector3 origin, float spacing, float offsetWeight)
        {
            if (Fields == null)
                return;
            if (Fields.Length == 0)
                return;

            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    // Same layout as Populate, without the height and the raycast.
                    var _pos = origin + new Vector3(x, 0, y) * spacing + Offsets[x, y] * offsetWeight;
                    switch (GetFieldAt(x, y))
                    {
                        case FieldType.Mine:
                            Gizmos.color = Color.black;
                            break;
                        case FieldType.Junk:
                            Gizmos.color = Color.red;
                            break;
                        case FieldType.Empty:
                            Gizmos.color = Color.white;
                            break;
                        case FieldType.Treasure:
                            Gizmos.color = Color.yellow;
                            break;
                    }
                    Gizmos.DrawCube(_pos, Vector3.one * 0.2f);
                }
            }
        }
    }
}
