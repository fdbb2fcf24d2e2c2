/*
 * The game's three scenes, built in code as the Unity editor would have saved them, in their build
 * order. Each serialized reference is filled with a new child object named after its field, but for
 * the ones that hold a current selection, which start empty. Art is blank placeholders.
 */
using System;
using System.Linq;
using System.Reflection;
using Ralvirel;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The names must match AvatarComponentType's, since each type button is named after its entry.
    /// TypeButtons makes the buttons in this order.
    /// </summary>
    static readonly string[] face = { "eyes", "hair", "nose", "mouth", "beard", "eyebrows" };
    static readonly string[] clothing = { "top", "bottom", "shoes", "glasses", "necklaces", "dresses", "overtop", "hat", "handbags" };
    // The parts that no model puts on by default; the user takes them off again with their toggle.
    static readonly string[] optional = { "beard", "glasses", "necklaces", "overtop", "hat", "handbags" };
    /// <summary>
    /// Add leaves any field with one of these names null, in any type; the match is on the name
    /// alone.
    /// </summary>
    static readonly string[] selections = { "selectedComponentButton", "selectedColorButton", "currentItemColorBtn", "modelParentFace" };

    /// <summary>
    /// A scene's index in this list is its build index, which LoadLevel(int) and LoadNow(0) rely
    /// on. Clearing first keeps a second call from adding the scenes twice.
    /// </summary>
    public static void Register()
    {
        Host.scenes.Clear();
        Host.scenes.Add(("StartScene", BuildStart));
        Host.scenes.Add(("LoginScene", BuildLogin));
        Host.scenes.Add(("AvatarCreatorScene", BuildAvatarCreator));
    }

    static void BuildStart()
    {
        Manager manager = Make("Manager", null, typeof(Manager), typeof(Login), typeof(GetSocialPointsBalance)).GetComponent<Manager>();
        // Numbering runs on across all ViewVectors fields, so every corner gets its own value: (1,
        // -1), then (2, -2), and so on. ++n is evaluated before -n.
        int n = 0;
        foreach (FieldInfo views in Host.SerializedFields(typeof(Manager)).Where(f => f.FieldType == typeof(ViewVectors)))
            foreach (FieldInfo corner in typeof(ViewVectors).GetFields())
                corner.SetValue(views.GetValue(manager), new Vector2(++n, -n));
    }

    static void BuildLogin()
    {
        LoginPage page = Make("LoginPage", null, typeof(LoginPage), typeof(CheckReferrer), typeof(Register)).GetComponent<LoginPage>();
        // Add made each of these as an active child. Hiding them before LoadNow refreshes the
        // scene keeps their scripts from waking until they are shown.
        foreach (GameObject hidden in new[] { page.registerPage, page.waitMsg, page.errorMsg, page.wrongInfo, page.exitMessage })
            hidden.SetActive(false);
        Waiting(page.waitMsg);
    }

    static void BuildAvatarCreator()
    {
        AvatarCreator creator = Make("AvatarCreator", null, typeof(AvatarCreator), typeof(SetAvatarGender), typeof(SetAvatarModel),
            typeof(PurchaseAvatarComponent), typeof(SaveAvatar)).GetComponent<AvatarCreator>();
        Waiting(creator.pleaseWaitMsg);
        // Add fills only single references, so this array field gets one button here, made as a
        // child of the creator.
        Field(creator, "controlButtons").SetValue(creator, new[] { Make("controlButtons", creator.transform, typeof(Button)).GetComponent<Button>() });
        // Add made faceSetup and clothingSetup as children holding a ComponentSetup each. Field
        // reaches them even when they are private.
        TypeButtons((ComponentSetup)Field(creator, "faceSetup").GetValue(creator), face);
        TypeButtons((ComponentSetup)Field(creator, "clothingSetup").GetValue(creator), clothing);

        AvatarCurrentModel model = Make("AvatarCurrentModel", null, typeof(AvatarCurrentModel)).GetComponent<AvatarCurrentModel>();
        // Add made each Image part as a child of the model itself. SetParent with false keeps its
        // local values while it moves under modelParent.
        foreach (FieldInfo part in typeof(AvatarCurrentModel).GetFields().Where(f => f.FieldType == typeof(Image)))
            ((Image)part.GetValue(model)).transform.SetParent(model.modelParent, false);

        AvatarWheel wheel = Make("AvatarWheel", null, typeof(AvatarWheel), typeof(Rigidbody)).GetComponent<AvatarWheel>();
        wheel.rotationSpeed = 1f;
        wheel.minimumDeltaSlide = 5f;
        wheel.springSpeed = 360f;
        wheel.distanceToCenter = 3f;
        wheel.avatarScale = Vector3.one;

        Make("SkinSetup", null, typeof(SkinSetup));
        PoolManager pool = Make("PoolManager", null, typeof(PoolManager)).GetComponent<PoolManager>();
        // The pool's button prefab and its priceObject were made by Add; the prefab gets a Text
        // named price under priceObject.
        Make("price", ((ComponentButton)Field(pool, "componentButtonPrefab").GetValue(pool)).priceObject.transform, typeof(Text));
        ComponentEnabler enabler = Make("ComponentEnabler", null, typeof(ComponentEnabler)).GetComponent<ComponentEnabler>();
        // Every public instance field is set to true, so each must be a bool; SetValue throws on
        // any other type.
        foreach (FieldInfo part in typeof(ComponentEnabler).GetFields(BindingFlags.Public | BindingFlags.Instance))
            part.SetValue(enabler, true);
    }

    // A type button for each part type, named after it, with a ComponentToggle for the optional ones.
    static void TypeButtons(ComponentSetup setup, string[] types)
    {
        // Optional types get all three components and the rest get only the first two: beard gets
        // a ComponentToggle, eyes does not.
        Field(setup, "componentButtons").SetValue(setup, types.Select(type => Make(type, setup.transform,
            new[] { typeof(Button), typeof(ComponentTypeButton), typeof(ComponentToggle) }.Take(optional.Contains(type) ? 3 : 2).ToArray())).ToArray());
    }

    // The wait animation: a PreLoader on the wait message with a few blank frames.
    static void Waiting(GameObject message)
    {
        PreLoader loader = (PreLoader)Add(message, typeof(PreLoader));
        // Range(1, 4) gives 1 to 4, so the frames are named frame 1 to frame 4.
        loader.frames = Enumerable.Range(1, 4).Select(i => Blank("frame " + i)).ToArray();
        loader.frameRate = 0.25f;
    }

    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// A private field declared in a base class isn't found, and a missing name gives null, so the
    /// SetValue that follows would throw.
    /// </summary>
    static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var made = new GameObject(name);
        // Without a parent the object is a scene root. With false, the child keeps its local
        // position, rotation and scale.
        if (parent != null) made.transform.SetParent(parent, false);
        foreach (Type type in types) Add(made, type);
        return made;
    }

    // The engine's own components hold no references that a scene fills.
    static Component Add(GameObject target, Type type)
    {
        Component added = target.AddComponent(type);
        foreach (FieldInfo f in Host.SerializedFields(type).Where(f => f.DeclaringType.Namespace?.StartsWith("UnityEngine") != true))
        {
            Type t = f.FieldType;
            // A field that already holds a value, from an initializer or an earlier step, is kept,
            // and selection fields stay empty.
            if (f.GetValue(added) != null || selections.Contains(f.Name)) continue;
            if (t == typeof(Sprite)) f.SetValue(added, Blank(f.Name));
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject child = Make(f.Name, added.transform);
                // A Transform field gets the child's transform. Any other component type is added
                // to the child through Add, which fills that component's own references in turn.
                // Arrays, strings and other types are left alone.
                f.SetValue(added, t == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(t) ? child.transform : Add(child, t));
            }
        }
        return added;
    }
}
