// Stand-in for Unity's host: loads scene 0, runs the frames and the lifecycle, takes keys and
// prints what would be heard and drawn, each line after its frame number.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.UI;

namespace UnityEngine;

public static class Engine
{
    public static int frame;
    public static bool quit;
    public static List<string> log = new();
    internal static List<GameObject> scene = new();
    internal static HashSet<KeyCode> held = new(), down = new(), up = new();
    internal static bool reload;
    static bool loading;
    static Action build;
    static float fixedTime;

    public static void Load(Action builder)
    {
        build = builder;
        scene.Clear();
        Tween.running.ForEach(t => t.done = true);
        loading = true;
        build();
        loading = false;
        scene.Where(g => g.transform.parent == null).ToList().ForEach(Wake);
    }

    // Keeps a prefab and its children out of the scene.
    public static T Prefab<T>(T component) where T : Component
    {
        scene.Remove(component.gameObject);
        component.transform.children.ForEach(c => Prefab(c));
        return component;
    }

    internal static void Wake(GameObject go)
    {
        if (loading || !go.activeInHierarchy) return;
        foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken))
        {
            b.awoken = true;
            Call(b, "Awake");
        }
        go.transform.children.ForEach(c => Wake(c.gameObject));
    }

    static void Call(MonoBehaviour b, string method) =>
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);

    static void Each(string method, Func<MonoBehaviour, bool> when = null)
    {
        foreach (var b in scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
        {
            if (b.gameObject.activeInHierarchy && (when == null || when(b))) Call(b, method);
        }
    }

    public static void Print(string line)
    {
        line = $"{frame} {line}";
        log.Add(line);
        Console.WriteLine(line);
    }

    // One line of a key script: `KEY[+KEY...] [FRAMES]`, `wait N` or `show`.
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "show")
        {
            Show();
            return;
        }
        var frames = words.Length > 1 ? int.Parse(words[1]) : 1;
        var keys = words[0] == "wait" ? new KeyCode[0] : words[0].Split('+').Select(Enum.Parse<KeyCode>).ToArray();
        held.UnionWith(keys);
        down.UnionWith(keys);
        for (int i = 0; i < frames && !quit; i++) Frame();
        held.ExceptWith(keys);
        up.UnionWith(keys);
    }

    static void Frame()
    {
        frame++;
        Each("Start", b => !b.started && (b.started = true));
        // Each frame counts as exactly timeScale / 60 s, not measured time as in Unity, and
        // FixedUpdate runs once for each 0.02 s built up: at timeScale 1, that is five
        // FixedUpdates in every six frames.
        fixedTime += Time.timeScale / 60;
        while (fixedTime >= Time.fixedDeltaTime)
        {
            fixedTime -= Time.fixedDeltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            Each("FixedUpdate");
        }
        Time.deltaTime = Time.timeScale / 60;
        Each("Update");
        Tween.Step(Time.deltaTime, 1f / 60);
        Each("LateUpdate");
        down.Clear();
        up.Clear();
        if (reload)
        {
            reload = false;
            Load(build);
        }
    }

    public static void Show()
    {
        foreach (var go in scene.Where(g => g.activeInHierarchy))
        {
            var t = go.transform;
            var at = $"{t.position} scale {t.lossyScale} rot {t.localRotation.eulerAngles.z:0.#}";
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr)
                Print($"draw {go.name} {sr.sprite?.name} at {at} alpha {sr.color.a:0.##} flip {sr.flipX} mask {sr.maskInteraction} layer {sr.sortingLayerName}");
            if (go.GetComponent<Image>() is Image image)
                Print($"draw {go.name} {image.sprite?.name} at {at} alpha {image.color.a:0.##} fill {image.fillAmount:0.##}");
        }
        Each("OnDrawGizmos");
    }
}
