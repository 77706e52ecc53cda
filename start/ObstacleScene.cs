// The obstacles, power-ups and enemies that a level spawns, as prefabs in their plainest working form.
using UnityEngine;
using static GameStart;

public static class ObstacleScene
{
    /// <summary>Registers the prefabs and builds the objects the obstacle code reads, before the walk.</summary>
    public static void Build(WorldManager world)
    {
    }

    /// <summary>Gives them the engine parts their code reads, after the walk.</summary>
    public static void Furnish(WorldManager world)
    {
    }
}
