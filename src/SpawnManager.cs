using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The sprites of one environment; Env.SetData puts them on a terrain piece.
/// </summary>
[System.Serializable]
public class TerrainData
{
    public Sprite bg;
    public Sprite bridge;
}

/// <summary>
/// Pool of terrain pieces laid end to end, each with the next environment in turn.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public static SpawnManager Instance;
    public Env[] envs;
    public TerrainData[] terrainData;

    /// <summary>
    /// Environment of the piece spawned last.
    /// </summary>
    public int EnvIndex { get; private set; }

    readonly Queue<Env> spawned = new Queue<Env>();
    Env last;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A new run starts on the first two pieces from the origin; the others wait in the pool.
    /// </summary>
    internal void LayOut()
    {
        spawned.Clear();
        foreach (var env in envs)
        {
            env.Despawn();
        }
        last = null;
        EnvIndex = -1;
        SpawnNext();
        SpawnNext();
    }

    public void SpawnNext()
    {
        Env env = System.Array.Find(envs, e => !e.gameObject.activeSelf);
        EnvIndex = (EnvIndex + 1) % terrainData.Length;
        env.SetData(terrainData[EnvIndex], last ? (Vector2)last.nextSpawnPos.position : Vector2.zero);
        spawned.Enqueue(last = env);
    }

    public void DeSpawnPrev()
    {
        spawned.Dequeue().Despawn();
    }
}
