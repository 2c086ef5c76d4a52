/*
 * A plain stand-in for the game's world and console: blocks by position, each id with its health,
 * and the damage that hits have left on a block, which breaks it once it reaches the health; the
 * console keeps the lines logged to it. The game's sound system is not rebuilt: Sound.Play only
 * stands in for it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BlockInfo
{
    public float health;
}

public class BlockDamage
{
    public float damage;
}

public class WorldGeneration : MonoBehaviour
{
    public static WorldGeneration world;

    public readonly Dictionary<ushort, BlockInfo> blockInfos = new Dictionary<ushort, BlockInfo>();
    private readonly Dictionary<Vector2Int, ushort> blocks = new Dictionary<Vector2Int, ushort>();
    private readonly Dictionary<Vector2Int, BlockDamage> damages = new Dictionary<Vector2Int, BlockDamage>();

    public void Awake() => world = this;

    public void SetBlock(Vector2Int pos, ushort id) => blocks[pos] = id;

    public ushort GetBlock(Vector2Int pos) => blocks.TryGetValue(pos, out ushort id) ? id : (ushort)0;

    public BlockInfo GetBlockInfo(ushort id) => blockInfos.TryGetValue(id, out BlockInfo info) ? info : null;

    public BlockDamage GetBlockDamage(Vector2Int pos) => damages.TryGetValue(pos, out BlockDamage damage) ? damage : null;

    /// <summary>The centre of the block, one world unit a block.</summary>
    public Vector2 BlockToWorldPos(Vector2Int pos) => new Vector2(pos.x + 0.5f, pos.y + 0.5f);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DamageBlock(Vector2Int pos, float dmg, bool hitSound, bool bonusMetal, bool ignoreLoot)
    {
        BlockInfo info = GetBlockInfo(GetBlock(pos));
        if (info == null)
            return;
        if (!damages.TryGetValue(pos, out BlockDamage damage))
            damages[pos] = damage = new BlockDamage();
        damage.damage += dmg;
        if (damage.damage >= info.health)
        {
            blocks.Remove(pos);
            damages.Remove(pos);
        }
    }
}

public class ConsoleScript : MonoBehaviour
{
    public static ConsoleScript instance;

    /// <summary>The console's lines, in order.</summary>
    public readonly List<string> lines = new List<string>();

    public void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }

    public void LogToConsole(string text) => lines.Add(text);
}

public static class Sound
{
    public static void Play(string id, Vector2 position, bool global, bool loop, Transform parent, float volume, float pitch, bool ui)
    {
    }
}
