// Small helpers the map scene builders (and the config scene's /UnitsList) share: objects, components with their
// serialized fields as Unity's serializer leaves them, scene network views, NGUI widgets and buttons.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class MapBuild
{
    // scene objects' network view IDs: the editor gives each one a fixed ID of player -1
    static int sceneViewId;

    public static GameObject Obj(string name, Transform parent)
    {
        return Obj(name, parent, Vector3.zero);
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T component = go.AddComponent(typeof(T)) as T;
        Fill(component, 0);
        return component;
    }

    public static NetworkSolutionView View(GameObject go)
    {
        NetworkSolutionView view = go.AddComponent(typeof(NetworkSolutionView)) as NetworkSolutionView;
        view.setup = true;
        view.viewId = new NetworkSolutionViewID(-10000 - ++sceneViewId, new NetworkSolutionPlayer(-1));
        return view;
    }

    public static BoxCollider Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent(typeof(BoxCollider)) as BoxCollider;
        box.size = size;
        return box;
    }

    // a building of that type: BuildingMain with its MaterialChanger, and the UnitInstance that points at it
    public static BuildingMain Building(GameObject go, BuildingType type)
    {
        MaterialChanger materialChanger = Add<MaterialChanger>(go);
        UnitInstance instance = Add<UnitInstance>(go);
        BuildingMain building = Add<BuildingMain>(go);
        instance.getPlayerIdBuildingMain = building;
        building.buildingType = type;
        building.materialChanger = materialChanger;
        return building;
    }

    public static UISprite Sprite(string name, Transform parent, string spriteName)
    {
        UISprite sprite = Add<UISprite>(Obj(name, parent));
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static UIFilledSprite Filled(string name, Transform parent)
    {
        return Add<UIFilledSprite>(Obj(name, parent));
    }

    public static UILabel Label(string name, Transform parent)
    {
        return Add<UILabel>(Obj(name, parent));
    }

    // a clickable widget: a sprite with a collider whose UIButtonMessage sends functionName to target
    public static UIButtonMessage Button(string name, Transform parent, GameObject target, string functionName)
    {
        UISprite sprite = Sprite(name, parent, name);
        Box(sprite.gameObject, new Vector3(60, 60, 1));
        return Message(sprite.gameObject, target, functionName);
    }

    public static UIButtonMessage Message(GameObject go, GameObject target, string functionName)
    {
        UIButtonMessage message = Add<UIButtonMessage>(go);
        message.target = target;
        message.functionName = functionName;
        return message;
    }

    // Unity's serializer: serialized fields of [Serializable] game classes hold an instance, arrays and lists
    // are empty, strings empty; references to engine objects stay null.
    static void Fill(object target, int depth)
    {
        if (depth > 7) return;
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                continue;
            if (field.GetValue(target) != null)
                continue;
            Type type = field.FieldType;
            if (type == typeof(string))
                field.SetValue(target, string.Empty);
            else if (type.IsArray)
                field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                field.SetValue(target, Activator.CreateInstance(type));
            else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                object value = type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type)
                    : RuntimeHelpers.GetUninitializedObject(type);
                Fill(value, depth + 1);
                field.SetValue(target, value);
            }
        }
    }

    public static PlayerResources Resources(int wood, int gold)
    {
        PlayerResources resources = new PlayerResources();
        resources.defaultWood = wood;
        resources.defaultGold = gold;
        return resources;
    }
}
