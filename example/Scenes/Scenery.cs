using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildScenery()
        {
        }

        /// <summary>This part's pieces of the player prefab (called by the world base).</summary>
        static void SceneryPlayerParts(GameObject player)
        {
        }
    }
}
