using System;
using UnityEngine;

/// <summary>
/// The GameEndless scene: the cycle, the endless loader with its four patch pools (Filler, Easy,
/// Medium, Hard), two floors, the endless HUD, the best-distance sign and the goals.
/// </summary>
public static class EndlessScene
{
    public static void Build()
    {
        LevelScene.Camera();
        Cycle cycle = LevelScene.Cycle();
        cycle.transform.position = new Vector3(0f, 0f, 1f);
        LevelScene.Audio();

        FirstBlock first = Scenes.Obj("FirstBlock").AddComponent<FirstBlock>();
        first.m_charSpawnPoint = Scenes.Obj("CharSpawn", first.transform).transform;
        first.m_cycleSpawnPoint = cycle.transform;
        first.m_charRunPoints = Scenes.Points("Run", first.transform, 0f, 0.5f);
        first.m_charJumpPoints = Scenes.Points("Jump", first.transform, 0.8f, 0.8f);
        // Only the music volume reads the last block here: it stands out of reach.
        LastBlock last = Scenes.Obj("LastBlock", null, 0f, 0f, 10000f).AddComponent<LastBlock>();
        last.m_jewel = Scenes.Obj("Jewel", last.transform).transform;

        LevelLoaderEndless loader = Scenes.Obj("LevelLoaderEndless").AddComponent<LevelLoaderEndless>();
        loader.m_floors = new[] { Floor("Floor0", 50f), Floor("Floor1", 150f) };
        GameObject start = Scenes.Obj("StartPatch", null, 0f, 0f, -1f);
        Obstacles.Slab("Slab", start.transform, 1.5f);
        loader.m_currentPatch = Patch(start, 3f);
        // The start patch is not from a pool: a negative index keeps it out of the free lists.
        loader.m_currentPatch.m_index = -1;
        loader.m_patches = new[]
        {
            Pool(LevelLoaderEndless.ePatchTypes.Filler, Prefab("FillerShort", 3f, null), Prefab("FillerCoins", 4f, p => Coins(p, 3))),
            Pool(LevelLoaderEndless.ePatchTypes.Easy, Prefab("EasyCoins", 5f, p => Coins(p, 4)), Prefab("EasyShocker", 5f, p => Obstacles.Shocker("Shocker", p, 2.5f))),
            Pool(LevelLoaderEndless.ePatchTypes.Medium, Prefab("MediumPendulum", 6f, p => Obstacles.Pendulum("Pendulum", p, 3f)), Prefab("MediumMoving", 6f, p => Obstacles.MovingSlab("MovingSlab", p, 3f))),
            Pool(LevelLoaderEndless.ePatchTypes.Hard, Prefab("HardShocker", 6f, p => { Obstacles.Shocker("Shocker", p, 3f); Coins(p, 2); }), Prefab("HardMix", 8f, p => { Obstacles.Pendulum("Pendulum", p, 2f); Obstacles.MovingSlab("MovingSlab", p, 5f); }))
        };

        LevelScene.Gui(true);
        Scenes.Obj("BestSign", null, 1f, 0f, 0f).AddComponent<BestSign>();

        // After the loader, so that the goals find the rider it places.
        EndlessAchievemnetManager goals = Scenes.Obj("Goals").AddComponent<EndlessAchievemnetManager>();
        goals.m_achievementsInfo = new[]
        {
            new EndlessAchievementInfo { m_type = EndlessAchievementInfo.eTypes.CollectXCoins, m_coins = 3 },
            new EndlessAchievementInfo { m_type = EndlessAchievementInfo.eTypes.TravelXDistance, m_distance = 50f },
            new EndlessAchievementInfo { m_type = EndlessAchievementInfo.eTypes.TravelXDistanceReverse, m_distance = 2f },
            new EndlessAchievementInfo { m_type = EndlessAchievementInfo.eTypes.SwingXTimes, m_count = 2 },
            new EndlessAchievementInfo { m_type = EndlessAchievementInfo.eTypes.ShockersXTimes, m_count = 2 },
            new EndlessAchievementInfo { m_type = EndlessAchievementInfo.eTypes.GreenXTimes, m_count = 2 },
        };
    }

    static Transform Floor(string name, float z)
    {
        return Scenes.Solid<BoxCollider>(name, null, Constants.LayerLevel, 0f, -1f, z).transform;
    }

    /// <summary>A Patch on root whose end marker lies length ahead on its z axis.</summary>
    static Patch Patch(GameObject root, float length)
    {
        Patch patch = root.AddComponent<Patch>();
        patch.m_end = Scenes.Obj("End", root.transform, 0f, 0f, length).transform;
        return patch;
    }

    static LevelLoaderEndless.PatchPrefabInfo Prefab(string name, float length, Action<Transform> content)
    {
        GameObject prefab = EngineHost.MakePrefab(() =>
        {
            GameObject root = Scenes.Obj(name);
            Patch(root, length);
            Obstacles.Slab("Slab", root.transform, length / 2f);
            if (content != null) content(root.transform);
            return root;
        });
        // At most ten patches are live (five pairs before the oldest two go back): five copies of
        // each prefab keep the pools from running dry in a ride.
        return new LevelLoaderEndless.PatchPrefabInfo { m_prefab = prefab, m_count = 5 };
    }

    static LevelLoaderEndless.Patches Pool(LevelLoaderEndless.ePatchTypes type, params LevelLoaderEndless.PatchPrefabInfo[] prefabs)
    {
        return new LevelLoaderEndless.Patches { m_type = type, m_prefabs = prefabs };
    }

    static void Coins(Transform patch, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Obstacles.Coin("Coin" + i, patch, 1f + i);
        }
    }
}
