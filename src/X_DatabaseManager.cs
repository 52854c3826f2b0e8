/*
 * Loads the static game database: one {"c":[...]} JSON file per table under
 * Application.streamingAssetsPath + dbPath (a table missing from a language folder is read from
 * /DB/, a table missing there too is empty). The raw tables are kept as read; items, skill details,
 * skills, gyros, stage drops, stages and vfxs are then built in that order, because each P_ class
 * looks the earlier ones up through X_Client.Instance.DatabaseManager. Progress is reported through
 * initProgress, one step per table on its own frame, and 100 exactly once at the end.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class X_DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Serves both as the default folder and as the fallback when a table is missing from dbPath.
    /// </summary>
    private const string DEFAULT_PATH = "/DB/";
    /// <summary>
    /// Equals the number of Read calls in Load, so progress reaches 20 * 90 / 20 = 90 after the
    /// last table.
    /// </summary>
    private const int TABLE_COUNT = 20;

    /// <summary>
    /// Receives 0 to 90 while tables load, then 100 once the P_ arrays exist.
    /// </summary>
    public event Action<int> initProgress;

    public B_UIs uis;
    public B_Ranks ranks;
    public B_ItemTypes itemTypes;
    public B_GyroHeaders gyroHeaders;
    public B_GyroEvos gyroEvos;
    public B_SkillEffects skillEffects;
    public B_Targets targets;
    public B_SkillRanges skillRanges;
    public B_VfxTypes vfxTypes;
    public B_VfxPhases vfxPhases;
    public B_Vfxs vfxs;
    public B_AudioTypes audioTypes;
    public B_StageTypes stageTypes;
    public B_StageDropDetails stageDropDetails;

    public P_Item[] pItems;
    public P_SkillDetail[] pSkillDetails;
    public P_Skill[] pSkills;
    public P_Gyro[] pGyros;
    public P_Stage[] pStages;

    /// <summary>
    /// These two are reached only through GetPStageDropByStageID and GetPVfxByID.
    /// </summary>
    private P_StageDrop[] pStageDrops;
    private P_Vfx[] pVfxs;

    private string dbPath = DEFAULT_PATH;
    private int tablesRead;

    /// <summary>
    /// Resets the counter so that progress starts over from the first table.
    /// </summary>
    public void Init(string dbPath = DEFAULT_PATH)
    {
        this.dbPath = dbPath;
        tablesRead = 0;
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        // The first report comes a frame after Init, once the title screen has started.
        yield return null;
        // Each table is read and then Step reports it. Yielding Step's null result waits one
        // frame, so there is one report per frame.
        uis = Read<B_UIs>("uis"); yield return Step();
        ranks = Read<B_Ranks>("ranks"); yield return Step();
        itemTypes = Read<B_ItemTypes>("itemTypes"); yield return Step();
        // Items, gyro details, skill headers and skill details, stages and stage drop headers are
        // kept only in locals. Only their P_ forms outlive Load.
        B_Items items = Read<B_Items>("items"); yield return Step();
        gyroHeaders = Read<B_GyroHeaders>("gyroHeaders"); yield return Step();
        B_GyroDetails gyroDetails = Read<B_GyroDetails>("gyroDetails"); yield return Step();
        gyroEvos = Read<B_GyroEvos>("gyroEvos"); yield return Step();
        skillEffects = Read<B_SkillEffects>("skillEffects"); yield return Step();
        targets = Read<B_Targets>("targets"); yield return Step();
        skillRanges = Read<B_SkillRanges>("skillRanges"); yield return Step();
        B_SkillHeaders skillHeaders = Read<B_SkillHeaders>("skillHeaders"); yield return Step();
        B_SkillDetails skillDetails = Read<B_SkillDetails>("skillDetails"); yield return Step();
        vfxTypes = Read<B_VfxTypes>("vfxTypes"); yield return Step();
        vfxPhases = Read<B_VfxPhases>("vfxPhases"); yield return Step();
        vfxs = Read<B_Vfxs>("vfxs"); yield return Step();
        audioTypes = Read<B_AudioTypes>("audioTypes"); yield return Step();
        stageTypes = Read<B_StageTypes>("stageTypes"); yield return Step();
        B_Stages stages = Read<B_Stages>("stages"); yield return Step();
        B_StageDropHeaders stageDropHeaders = Read<B_StageDropHeaders>("stageDropHeaders"); yield return Step();
        stageDropDetails = Read<B_StageDropDetails>("stageDropDetails"); yield return Step();

        // Each Get method returns null while its array is still null. A constructor that looks up
        // a kind built later in this order would therefore find nothing.
        pItems = Array.ConvertAll(items.Collections, b => new P_Item(b));
        pSkillDetails = Array.ConvertAll(skillDetails.Collections, b => new P_SkillDetail(b));
        pSkills = Array.ConvertAll(skillHeaders.Collections, b => new P_Skill(b));
        pGyros = Array.ConvertAll(gyroDetails.Collections, b => new P_Gyro(b));
        pStageDrops = Array.ConvertAll(stageDropHeaders.Collections, b => new P_StageDrop(b));
        pStages = Array.ConvertAll(stages.Collections, b => new P_Stage(b));
        pVfxs = Array.ConvertAll(vfxs.Collections, b => new P_Vfx(b));
        // One more frame passes between building the arrays and the report of 100.
        yield return null;

        if (initProgress != null)
        {
            initProgress(100);
        }
    }

    private T Read<T>(string table)
    {
        // dbPath must begin and end with '/'. For example, "/DB/" and "items" give
        // streamingAssetsPath + "/DB/items.json".
        string path = Application.streamingAssetsPath + dbPath + table + ".json";
        if (!File.Exists(path))
        {
            path = Application.streamingAssetsPath + DEFAULT_PATH + table + ".json";
        }
        // A table found in neither folder is parsed from an empty "c" array, which gives an empty
        // table rather than null.
        string json = File.Exists(path) ? File.ReadAllText(path) : "{\"c\":[]}";
        return JsonUtility.FromJson<T>(json);
    }

    /// <summary>
    /// Uses integer division. After 7 tables it reports 7 * 90 / 20 = 31, and after all 20 it
    /// reports 90.
    /// </summary>
    private object Step()
    {
        tablesRead++;
        if (initProgress != null)
        {
            initProgress(tablesRead * 90 / TABLE_COUNT);
        }
        return null;
    }

    /// <summary>
    /// Each lookup scans the array and returns the first match. It gives null for an unknown id or
    /// before Load has built the array.
    /// </summary>
    public P_Item GetPItemByID(string id)
    {
        return pItems == null ? null : Array.Find(pItems, p => p.id == id);
    }

    public P_Gyro GetPGyroByID(string id)
    {
        return pGyros == null ? null : Array.Find(pGyros, p => p.id == id);
    }

    public P_Skill GetPSkillByID(string id)
    {
        return pSkills == null ? null : Array.Find(pSkills, p => p.id == id);
    }

    public P_Stage GetPStageByID(string id)
    {
        return pStages == null ? null : Array.Find(pStages, p => p.id == id);
    }

    public P_StageDrop GetPStageDropByStageID(string stageId)
    {
        // This one matches on stageID, not on the drop's own id.
        return pStageDrops == null ? null : Array.Find(pStageDrops, p => p.stageID == stageId);
    }

    public P_Vfx GetPVfxByID(string id)
    {
        return pVfxs == null ? null : Array.Find(pVfxs, p => p.id == id);
    }
}
