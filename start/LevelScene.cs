// The gameplay scene's objects and the prefabs that a level is built from, in their plainest working form.
using UnityEngine;

public static class LevelScene
{
    /// <summary>Builds the gameplay objects that WorldManager reads, before the walk fills what is left.</summary>
    public static void Build(WorldManager world)
    {
    }

    /// <summary>Gives the gameplay objects the engine parts their code reads, after the walk.</summary>
    public static void Furnish(WorldManager world)
    {
    }
}
