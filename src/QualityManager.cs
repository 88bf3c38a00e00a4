/*
 * Adjusts visual quality at runtime and records frame-rate statistics. Update averages frame time
 * over batches of frames and builds a penalty while batches run slower than timeHard. When the
 * penalty passes scoreToDowngrade, it raises currentQuality and calls ChangeQuality. ChangeQuality
 * swaps materials, toggles object groups and refreshes buses and fog for the new level.
 * currentQuality is static, so the level reached carries into later scenes, and Start records it
 * as startQuality. Per-scene statistics go through GetPerformanceData, and the running totals are
 * reported on quit.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class QualityManager : MonoBehaviour
{

    public bool FindMaterials;
    public static int currentQuality = 0;
    /// <summary>
    /// Index-aligned with SubMaterials and SubMaterialsNums: entry i is the base material, and the
    /// other two lists hold its alternatives and each alternative's minimum quality level.
    /// </summary>
    public List<Material> Materials;
    public List<MaterialList> SubMaterials;
    public List<IntList> SubMaterialsNums;
    /// <summary>
    /// Index-aligned with Renderers: the k-th renderer in group i has its material slot
    /// RenderersIndex[i].list[k] replaced.
    /// </summary>
    public List<IntList> RenderersIndex;
    public List<RendererList> Renderers;
    public List<RandomBus> Busses;
    public List<string> QualityLevels;
    public List<GameObjectList> DisableObjects;

    protected bool NoAuto;
    protected float penaltyScore;
    public static QualityManager Instance;
    public static int startQuality;

    private void OnApplicationQuit()
    {
        PlayerData.Save();
        AchievementTracker.Save();
        // Overall data reports an average of 0 when quitting before any GetPerformanceData call.
        Tracking.EndApplication(GetOverallPerformanceData());
    }

    public static float allAverage;
    public static int allAverageCount;

    /// <summary>
    /// Frame-time limit in seconds, which is 0.05 s, or 20 fps. Batches slower than this add to the
    /// penalty.
    /// </summary>
    protected float timeHard = 0.05f;
    protected float scoreToDowngrade = 4.0f;

    protected float average;
    protected int averageCount;
    protected bool init = true;
    /// <summary>
    /// These start values act as sentinels, so the first measured fps replaces both low and high.
    /// </summary>
    protected float low = 99999;
    protected float high = -1;

    protected float frameTime;
    protected int frames;

    public Tracking.PerformanceData GetOverallPerformanceData()
    {
        return new Tracking.PerformanceData()
        {
            average = allAverageCount > 0 ? allAverage / allAverageCount : 0,
            endQuality = currentQuality,
        };
    }

    public Tracking.PerformanceData GetPerformanceData()
    {
        // Each call adds this scene's mean fps to the static running total, so calling it twice
        // for one scene counts that scene twice.
        allAverage += (average / averageCount);
        allAverageCount++;
        
        return new Tracking.PerformanceData()
        {
            high = high,
            average = average / averageCount,
            low = low,
            startQuality = startQuality,
            endQuality = currentQuality,
        };
    }

    private void Start()
    {
        // Captures the level inherited through the static field before any automatic change in
        // this scene.
        startQuality = currentQuality;
        Instance = this;
        ChangeQuality();
    }

    /// <summary>
    /// Applies currentQuality: sub-materials by level, objects to disable, traffic-bus paint and fog.
    /// </summary>
    public void ChangeQuality()
    {
        for (int i = 0; i < Materials.Count; i++)
        {
            Material mat = Materials[i];
            // Picks the alternative with the greatest minimum level that does not exceed
            // currentQuality, or keeps the base material if none qualifies. With levels [1, 3],
            // quality 2 picks the first alternative and quality 3 picks the second.
            int best = -1;
            for (int j = 0; j < SubMaterials[i].list.Count; j++)
            {
                int minQuality = SubMaterialsNums[i].list[j];
                if (minQuality <= currentQuality && minQuality > best)
                {
                    best = minQuality;
                    mat = SubMaterials[i].list[j];
                }
            }
            for (int k = 0; k < Renderers[i].list.Count; k++)
            {
                // sharedMaterials returns an array copy, so the edited array must be assigned back
                // for the swap to take effect.
                Material[] mats = Renderers[i].list[k].sharedMaterials;
                mats[RenderersIndex[i].list[k]] = mat;
                Renderers[i].list[k].sharedMaterials = mats;
            }
        }
        for (int q = 0; q < DisableObjects.Count; q++)
        {
            foreach (GameObject g in DisableObjects[q].list)
            {
                // Group q stays active only while currentQuality is below q. At quality 1, groups
                // 0 and 1 are off and group 2 is on.
                g.SetActive(currentQuality < q);
            }
        }
        foreach (RandomBus b in Busses)
        {
            b.RefreshQuality();
        }
        if (Fog.Instance != null)
        {
            Fog.Instance.UpdateFog();
        }
    }

    [System.Serializable]
    public class MaterialList
    {

        public List<Material> list = new List<Material>();
    }

    [System.Serializable]
    public class IntList
    {

        public List<int> list = new List<int>();
    }

    [System.Serializable]
    public class RendererList
    {

        public List<Renderer> list = new List<Renderer>();
    }

    [System.Serializable]
    public class GameObjectList
    {

        public List<GameObject> list = new List<GameObject>();
    }

    void Update()
    {
        if(LevelLoader.Instance.Loader.enabled)
        {
            return;
        }
        frames++;
        frameTime += Time.unscaledDeltaTime;
        float currentAverage = -1;
        // Averages over 11 frames, because frames must exceed 10. A value of -1 means no batch
        // finished this frame.
        if(frames > 10)
        {
            currentAverage = frameTime/frames;
            frames = 0;
            frameTime = 0;
        }
        if(currentAverage != -1 && (!NoAuto))
        {
            float fps = 1.0f / currentAverage;
            if(fps < low)
            {
                low = fps;
            }
            if(high < fps)
            {
                high = fps;
            }
            // Statistics are collected even at the last quality level. Only the downgrade step
            // below is skipped there.
            average += fps;
            averageCount++;
            if(currentQuality < QualityLevels.Count - 1)
            {
                if(currentAverage > timeHard)
            {
                // A 0.07 s batch adds (0.07 - 0.05) * 10 = 0.2, so about 21 such batches are
                // needed to pass 4.
                penaltyScore += (currentAverage - timeHard) * 10;
                if(penaltyScore > scoreToDowngrade)
                {
                    penaltyScore = 0;
                    Debug.Log("Increase");
                    currentQuality++;
                    ChangeQuality();
                }
            }
            else
            {
                // Fast batches reduce the penalty by one frame's scaled delta, floored at zero.
                penaltyScore -= Time.deltaTime;
                if(penaltyScore < 0)
                {
                    penaltyScore = 0;
                }
            }
            }
        }
    }
}
