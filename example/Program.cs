// The start: builds the scene, runs frames and reads typed commands from standard input:
// click NAME, key KEYCODE, wait SECONDS, call METHOD ARGS, quit. After each it prints the state.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Engine.Frame(Scene.frameTime);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try { Command(words); }
            catch (Exception e) { Console.WriteLine("Error: " + (e.InnerException ?? e).Message); }
            Print();
        }
    }

    static void Command(string[] words)
    {
        Console.WriteLine("> " + string.Join(" ", words));
        if (words[0] == "click")
        {
            GameObject go = GameObject.Find(words[1]);
            if (go == null) Console.WriteLine("No active object " + words[1]);
            else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.Frame(Scene.frameTime);
        }
        else if (words[0] == "key")
        {
            Engine.Press(Enum.Parse<KeyCode>(words[1]));
            Engine.Frame(Scene.frameTime);
        }
        else if (words[0] == "wait")
        {
            Scene.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "call")
        {
            MethodInfo m = typeof(GameMaster).GetMethod(words[1]);
            object[] args = m.GetParameters().Select((p, i) => Arg(p.ParameterType, i + 2 < words.Length ? words[i + 2] : null)).ToArray();
            object result = m.Invoke(GameMaster.instance, args);
            if (m.ReturnType != typeof(void)) Console.WriteLine("= " + result);
            Engine.Frame(Scene.frameTime);
        }
        else
        {
            Console.WriteLine("Commands: click NAME, key KEYCODE, wait SECONDS, call METHOD ARGS, quit");
        }
    }

    /// <summary>A GameObject argument names a field of GameMaster (panelSelectKnight); a missing one is null.</summary>
    static object Arg(Type type, string word)
    {
        if (word == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(GameObject)) return typeof(GameMaster).GetField(word).GetValue(GameMaster.instance);
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    static void Print()
    {
        GameMaster gm = GameMaster.instance;
        Console.WriteLine("Scene: " + Application.loadedLevelName + ", time " + Time.time.ToString("F2"));
        Console.WriteLine("Panels: " + string.Join(", ", gm.uiRoot.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
        Labels(gm.uiRoot.transform);
        Console.WriteLine("Game: lives " + gm.cntLife + ", hearts " + gm.cntHeart + ", elixirs " + gm.cntElixir + ", daisies " + gm.cntDaisy
            + ", level " + gm.levelCurrent + ", access " + gm.levelAccess + ", destruction " + gm.destructionDistance.ToString("F2")
            + ", character " + (gm.character ? gm.character.name + " at " + gm.character.position : "none")
            + ", banner " + (AdMobUnityPlugin.isShown ? "shown" : "hidden") + ", interstitials " + AdMobUnityPlugin.cntInterstitial);
        Console.WriteLine("Saved: " + string.Join(", ", typeof(PlayerData).GetFields().Select(f => f.Name + " " + f.GetValue(null)))
            + ", knights " + string.Join(" ", Scene.knights.Where(PlayerData.GetAccessKnight)));
    }

    static void Labels(Transform tr)
    {
        if (! tr.gameObject.activeSelf) return;
        UILabel label = tr.GetComponent<UILabel>();
        if (label != null) Console.WriteLine("  " + tr.name + ": " + label.text);
        foreach (Transform child in tr) Labels(child);
    }
}
