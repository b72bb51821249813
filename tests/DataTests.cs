/*
 * Checks the game's tables and prefabs against the source under src. Each .cs file there is read
 * as plain text, and regular expressions pull out the string keys and Resources paths the code
 * names literally. Those keys are looked up in the loaded tables, and those paths are instantiated
 * and checked for unbound fields. Every fact starts the game with StartGame from GameTest before
 * reading CGlobal. Keys and views built at run time from variables cannot be found by the regexes,
 * so they are added from table data instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

using eJOB = CFight.eJOB;
using eAttackType = CFight.eAttackType;

// The game's data and views as its code reads them (src/Assets/Resources).
public class DataTests : GameTest
{
    /// <summary>
    /// CallerFilePath supplies the path of the calling source file, which is this one, so the src
    /// folder is found next to the tests folder whatever the working directory is.
    /// </summary>
    static string SourceRoot([CallerFilePath] string file = "")
    {
        return Path.Combine(Path.GetDirectoryName(file), "..", "src");
    }

    static IEnumerable<string> Sources()
    {
        // Both facts join every file into one string, so a pattern or a word count covers the
        // whole code at once.
        return Directory.EnumerateFiles(SourceRoot(), "*.cs", SearchOption.AllDirectories);
    }

    [Fact]
    public void Tables_AllLoad_EveryStringKeyTheCodeReadsHasAText()
    {
        StartGame();
        Assert.Equal(0, CGlobal.LoadTable());
        // the ones LoadTable lets go missing, all 5 x 10 levels, and what the levels name
        Assert.NotNull(CGlobal.DebugTable);
        Assert.NotNull(CGlobal.ConfigTable);
        Assert.NotNull(CGlobal.ShopTable);
        foreach (GameLevel level in CGlobal.GameLevel)
        {
            Assert.NotNull(level);
            // A monster entry whose appear rate is zero or less is let off, so only entries that
            // can be chosen must name a MonsterTable ID.
            Assert.All(level.Monster, m => Assert.True(m.m_AppearRate <= 0 || CGlobal.MonsterTable.ContainsKey(m.m_ID), "monster " + m.m_ID));
            Assert.All(level.SpawnTemplateSet, t => Assert.True(CGlobal.SpawnTemplate.ContainsKey(t.m_ID), "template " + t.m_ID));
        }

        // the literal keys, and those the code makes of names: upgrade names and docs, quest titles and items
        string code = string.Join("\n", Sources().Select(File.ReadAllText));
        List<string> keys = new List<string>();
        // Only calls with a single literal argument match. For example,
        // GetStringValue("trial_end") adds trial_end, while a call whose argument is a variable
        // adds nothing.
        foreach (Match m in Regex.Matches(code, "GetStringValue\\s*\\(\\s*\"([^\"]+)\"\\s*\\)"))
        {
            keys.Add(m.Groups[1].Value);
        }
        List<string> upgrades = new List<string>();
        foreach (Match m in Regex.Matches(code, "StringKey\\s*=\\s*\"([^\"]+)\""))
        {
            upgrades.Add(m.Groups[1].Value);
        }
        upgrades.AddRange(CGlobal.ShopTable.m_Data.Concat(CGlobal.ShopTable.m_AttackSkill).Select(d => d.StringKey));
        // Each upgrade key k gives two text keys. For example, a key sword needs both
        // upgradename_sword and upgradedoc_sword.
        keys.AddRange(upgrades.SelectMany(k => new string[] { "upgradename_" + k, "upgradedoc_" + k }));
        foreach (GameLevel level in CGlobal.GameLevel)
        {
            keys.Add(level.m_LevelMainQuestTitle);
            // Only a main quest value of 1 adds the collection item. Its item ID is cast to
            // eQuestItemType, and the enum member's name is the key; an ID outside the enum would
            // print as digits.
            if (level.m_LevelMainQuest == 1)
            {
                keys.Add(((CQuestSystem.eQuestItemType)level.m_CollectionQuestSetting.m_ItemID).ToString());
            }
        }
        // A key counts as missing exactly when its text is the bracketed key itself, the form
        // checked below for no_such_key. Distinct lists each missing key once.
        List<string> missing = keys.Distinct().Where(k => CGlobal.GetStringValue(k) == "[" + k + "]").ToList();
        Assert.Empty(missing);

        // a value's "\n" is a line break; a key the table lacks shows as "[key]"
        Assert.Contains("\n", CGlobal.GetStringValue("trial_end"));
        Assert.Equal("[no_such_key]", CGlobal.GetStringValue("no_such_key"));
    }

    [Fact]
    public void Shop_UpgradeStageByLevel()
    {
        StartGame();
        // the fighter's melee upgrade: a new stage every few levels (the upgrade page shows the stage levels)
        ShopData melee = CGlobal.ShopTable.GetAttackSkill(eJOB.JOB_FIGHTER, eAttackType.ATKTYPE_ATK1);
        // The level at which stage 2 begins has to fall between 2 and the number of units. The
        // next four checks then pin the change to exactly that level and no earlier.
        int stage2 = melee.GetStageLevel(2);
        Assert.InRange(stage2, 2, melee.Units.Length);
        Assert.Equal(0, melee.GetStage(0));
        Assert.Equal(1, melee.GetStage(1));
        Assert.Equal(1, melee.GetStage(stage2 - 1));
        Assert.Equal(2, melee.GetStage(stage2));
        // past the table: its last stage; a stage the table lacks: level 0
        Assert.Equal(melee.Units[melee.Units.Length - 1].Stage, melee.GetStage(melee.Units.Length + 3));
        Assert.Equal(0, melee.GetStageLevel(99));
    }

    [Fact]
    public void Views_InstantiateWithTheFieldsTheirCodeBindsFilled()
    {
        StartGame();
        string resources = Path.Combine(SourceRoot(), "Assets", "Resources");
        List<string> views = new List<string>();
        foreach (string folder in new string[] { "HUD", "GameUIComponment", "Common", "Item", "Boss", "Scene" })
        {
            foreach (string file in Directory.EnumerateFiles(Path.Combine(resources, folder), "*.prefab", SearchOption.AllDirectories))
            {
                // The Resources path is the file's path relative to Resources, with no extension
                // and with forward slashes. For example, Resources/HUD/HUDFight.prefab becomes
                // HUD/HUDFight.
                views.Add(Path.ChangeExtension(Path.GetRelativePath(resources, file), null).Replace('\\', '/'));
            }
        }

        // and those the code names: Resources.Load("HUD/...") etc., and the screens' prefab names (CUIStage loads "HUD/" + name)
        string code = string.Join("\n", Sources().Select(File.ReadAllText));
        foreach (Match m in Regex.Matches(code, "Resources\\.Load\\s*\\(\\s*\"((HUD|GameUIComponment|Common|Item|Boss|Scene)/[^\"]+)\"\\s*\\)"))
        {
            views.Add(m.Groups[1].Value);
        }
        foreach (Match m in Regex.Matches(code, "return\\s+\"(HUD\\w+)\";"))
        {
            views.Add("HUD/" + m.Groups[1].Value);
        }

        // a field the code binds is named somewhere besides its declaration
        Dictionary<string, int> named = new Dictionary<string, int>();
        // Counts every word in the code. A field name that appears only once is just its
        // declaration, so no code reads or sets it, and the check skips it.
        foreach (Match m in Regex.Matches(code, "\\w+"))
        {
            named[m.Value] = named.TryGetValue(m.Value, out int n) ? n + 1 : 1;
        }
        List<string> empty = new List<string>();
        foreach (string view in views.Distinct())
        {
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load(view)) as GameObject;
            Assert.True(go != null, view + " does not load");
            foreach (MonoBehaviour c in go.transform.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // Only components from the game's own assembly, the one holding CGameApp, are
                // checked; engine and library components are skipped.
                if (c.GetType().Assembly != typeof(CGameApp).Assembly)
                {
                    continue;
                }
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    bool isObject = typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject);
                    // Only Component or GameObject fields, and arrays of them, can be flagged. An
                    // array fails when it is null or any element is null, while an empty array
                    // passes.
                    bool isArray = f.FieldType.IsArray && (typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()) || f.FieldType.GetElementType() == typeof(GameObject));
                    if (named[f.Name] < 2)
                    {
                        continue;
                    }
                    object value = f.GetValue(c);
                    // The cast makes the comparison use UnityEngine.Object's equality, which also
                    // treats a destroyed object as null.
                    if ((isObject && (UnityEngine.Object)value == null) || (isArray && (value == null || Array.Exists((UnityEngine.Object[])value, e => e == null))))
                    {
                        empty.Add(view + ": " + c.GetType().Name + "." + f.Name);
                    }
                }
            }
        }
        Assert.True(empty.Count == 0, string.Join("\n", empty));
        // Instantiate runs each view's Awake, so anything thrown there and gathered in
        // m_Player.Exceptions fails the fact as well.
        Assert.Empty(m_Player.Exceptions);
    }
}
