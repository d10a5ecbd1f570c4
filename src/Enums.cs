public enum BoosterType { Coin, NitroBoost, Fuel, Magnet, Spark }

public enum BombType { BombMesh }

/// <summary>
/// How Spark picks the texture cell of each frame; Random picks any cell.
/// </summary>
public enum BoltAnim { None, PongPing, Loop, Random }
