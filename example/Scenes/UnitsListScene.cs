// The "config" scene's /UnitsList, built in code as the scene holds it: UnitDataMain on "UnitsList", the branch
// groups "Units", "Towers", "Magic" under it, a UnitDataBranch object per branch and a UnitDataBranchItem object per
// level, with the inspector values read from the game's Resources/Config/UnitsList.txt (its format is described
// at the top of that file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using B = MapBuild;

/// <summary>
/// Builds the unit tree from the text config, one line at a time. A section header creates a branch
/// or level component and makes it current. Each "field = value" line after it is set on that
/// component by reflection, so a repeated field keeps its last value.
/// </summary>
public static class UnitsListScene
{
    public static GameObject Build()
    {
        // With the "as" cast, a missing asset or one that is not a TextAsset leaves file null, and
        // file.text below then throws.
        TextAsset file = Resources.Load("Config/UnitsList") as TextAsset;

        GameObject root = new GameObject("UnitsList");
        UnitDataMain main = root.AddComponent(typeof(UnitDataMain)) as UnitDataMain;
        main.unitsObjectBranches = B.Obj("Units", root.transform).transform;
        main.towersObjectBranches = B.Obj("Towers", root.transform).transform;
        main.magicObjectBranches = B.Obj("Magic", root.transform).transform;

        // Branches are keyed "group/id" so that a later level section can find its parent object;
        // current is the component that field lines apply to.
        Dictionary<string, UnitDataBranch> branches = new Dictionary<string, UnitDataBranch>();
        Component current = null;
        // The split is on '\n' only, and Trim then removes a trailing '\r' from CRLF files along
        // with any spaces.
        foreach (string rawLine in file.text.Split('\n'))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // For example, "[towers/2]" passes the path "towers/2".
                current = CreateSection(main, branches, line.Substring(1, line.Length - 2));
                continue;
            }
            int eq = line.IndexOf('=');
            // A result of -1 means the line has no '=', and 0 means the field name is empty; both
            // fail, as does a field line before the first section.
            if (eq <= 0 || current == null)
                throw new FormatException("Config/UnitsList: not a \"field = value\" line under a section: " + line);
            // Only the first '=' splits the line, so a value may itself contain '='.
            SetValue(current, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
        }
        return root;
    }

    // "units/0" is a branch, "units/0/1" a level of it (its branch section comes first)
    static Component CreateSection(UnitDataMain main, Dictionary<string, UnitDataBranch> branches, string path)
    {
        string[] ids = path.Split('/');
        Transform group;
        UnitDataBranchType type;
        switch (ids[0])
        {
            case "units": group = main.unitsObjectBranches; type = UnitDataBranchType.Unit; break;
            case "towers": group = main.towersObjectBranches; type = UnitDataBranchType.Tower; break;
            case "magic": group = main.magicObjectBranches; type = UnitDataBranchType.Magic; break;
            default: throw new FormatException("Config/UnitsList: unknown group in [" + path + "]");
        }
        int branchId = int.Parse(ids[1], CultureInfo.InvariantCulture);
        // The key is rebuilt from the parsed number, so "units/01" and "units/1" name the same
        // branch. A repeated branch section creates a second Branch object and replaces the
        // dictionary entry.
        string branchKey = ids[0] + "/" + branchId;

        if (ids.Length == 2)
        {
            UnitDataBranch branch = B.Add<UnitDataBranch>(B.Obj("Branch" + branchId, group));
            branch.id = branchId;
            branch.type = type;
            branches[branchKey] = branch;
            return branch;
        }

        // For example, "[units/0/1]" gives level 1 under key "units/0", which becomes "Level1"
        // under Branch0. Any parts after the third are ignored.
        int level = int.Parse(ids[2], CultureInfo.InvariantCulture);
        UnitDataBranch parent;
        if (!branches.TryGetValue(branchKey, out parent))
            throw new FormatException("Config/UnitsList: [" + path + "] comes before its branch [" + branchKey + "]");
        UnitDataBranchItem item = B.Add<UnitDataBranchItem>(B.Obj("Level" + level, parent.transform));
        item.id = level;
        item.type = type;

        // Only the data object that matches the section's group receives the id, branch and level.
        // The other two are left as they are.
        string uid = GlobalUnitList.convertToUID(branchId, level);
        if (type == UnitDataBranchType.Unit)
        {
            item.unitData.uniqueId = uid;
            item.unitData.branch = branchId;
            item.unitData.level = level;
        }
        if (type == UnitDataBranchType.Tower)
        {
            item.towerData.uniqueId = uid;
            item.towerData.branch = branchId;
            item.towerData.level = level;
        }
        if (type == UnitDataBranchType.Magic)
        {
            item.magicData.uniqueId = uid;
            item.magicData.branch = branchId;
            item.magicData.level = level;
        }
        return item;
    }

    // "unitData.health.lifes = 100": walks the dotted fields (or properties, e.g. title) and sets the last one
    static void SetValue(object target, string path, string value)
    {
        // For "unitData.health.lifes", pass 0 reads item.unitData and pass 1 reads its health.
        // Pass 2 converts the value and sets lifes. Fields are looked up first, then public
        // instance properties.
        string[] names = path.Split('.');
        for (int i = 0; i < names.Length; i++)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(names[i], BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo property = field == null ? type.GetProperty(names[i], BindingFlags.Public | BindingFlags.Instance) : null;
            if (field == null && property == null)
                throw new FormatException("Config/UnitsList: " + type.Name + " has no field " + names[i] + " (" + path + ")");
            Type memberType = field != null ? field.FieldType : property.PropertyType;

            if (i < names.Length - 1)
            {
                target = field != null ? field.GetValue(target) : property.GetValue(target);
                continue;
            }
            object converted = ConvertValue(value, memberType);
            if (field != null)
                field.SetValue(target, converted);
            else
                property.SetValue(target, converted);
        }
    }

    static object ConvertValue(string value, Type type)
    {
        // Strings are kept as written, enums are parsed by member name or number, and bools by
        // "true"/"false" in any case. Everything else goes through Convert.ChangeType with the
        // invariant culture, so "0.5" reads the same in every locale.
        if (type == typeof(string))
            return value;
        if (type.IsEnum)
            return Enum.Parse(type, value);
        if (type == typeof(bool))
            return bool.Parse(value);
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
