/*
 * Starts the player through Scenes.Launch, then reads standard input one line at a time and turns
 * each line into one action on the running scenes. Execute picks a command by its first word.
 * Every command finds its objects through Find, so it depends on the names Scenes gives them, such
 * as Ball0, Cesta0 and Jumper. Contacts and clicks go through Engine.Run, while wait, down and up
 * call Engine and Input directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of Unity: starts the boot scene and runs frames until the game scene is up,
/// then turns typed lines into frames, taps, button clicks and the contacts the physics engine
/// would report.
/// </summary>
public static class Program
{
    const string Usage = "usage: wait S | down X Y | up | click OBJECT METHOD | toggle OBJECT | bounce N | score N | cube N | show | quit";

    public static void Main()
    {
        Scenes.Launch();
        string line;
        // Input ends at end of stream or at a line that is quit after trimming, so " quit " also
        // ends it; PlayerPrefs is saved on either exit.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Execute(line);
        PlayerPrefs.Save();
    }

    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Invariant culture, so 0.5 reads as one half under any system locale; text that is no number
    /// throws FormatException, which Execute answers with the usage line.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Runs one command line; a line it cannot read is answered with the usage line.</summary>
    public static void Execute(string line)
    {
        // A null separator splits on any whitespace, and empty words are dropped, so "down  3   4"
        // gives three words and a blank line gives none.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (w.Length == 0) return;
            switch (w[0])
            {
                // When a case's when clause fails (wrong word count, unknown object), control
                // leaves the switch and reaches the usage line below, as it does for an unknown
                // first word.
                case "wait" when w.Length == 2: Engine.RunFor(Number(w[1])); return;
                case "down" when w.Length == 3: Input.Press(Number(w[1]), Number(w[2])); return;
                case "up" when w.Length == 1: Input.Release(); return;
                case "show" when w.Length == 1: Show(); return;
                case "click" when w.Length == 3 && Receives(Find(w[1]), w[2]):
                    Engine.Run(() => Find(w[1]).SendMessage(w[2]));
                    return;
                case "toggle" when w.Length == 2 && Find(w[1])?.GetComponent<UIToggle>() is UIToggle toggle:
                    toggle.value = !toggle.value;
                    return;
                case "bounce" when w.Length == 2 && Find("Ball" + w[1]) is GameObject ball:
                    var jumper = Find("Jumper");
                    var hit = new Collision { transform = jumper.transform, gameObject = jumper, relativeVelocity = new Vector3(0, 10, 0) };
                    Engine.Run(() => ball.SendMessage("OnCollisionEnter", hit));
                    return;
                case "score" when w.Length == 2 && Find("Cesta" + w[1]) is GameObject basket:
                    var scorer = Find("Ball0");
                    // Ball0 goes one unit under the basket, then enter and exit are sent in one
                    // run; score 0 puts it under Cesta0, which Scenes places six above Poste0.
                    scorer.transform.position = basket.transform.position - new Vector3(0, 1, 0);
                    Engine.Run(() =>
                    {
                        basket.SendMessage("OnTriggerEnter", scorer.GetComponent<Collider>());
                        basket.SendMessage("OnTriggerExit", scorer.GetComponent<Collider>());
                    });
                    return;
                case "cube" when w.Length == 2 && Find("Cesta" + w[1]) is GameObject target:
                    // Takes the first shown object tagged cubo; Scenes builds the gold balls
                    // hidden with that tag, so none is found until one is shown.
                    var gold = Engine.Objects.FirstOrDefault(o => o.tag == "cubo" && o.activeInHierarchy);
                    if (gold == null) { Console.WriteLine("no gold ball is shown"); return; }
                    Engine.Run(() => target.SendMessage("OnTriggerEnter", gold.GetComponent<Collider>()));
                    return;
            }
        }
        catch (FormatException) { }
        Console.WriteLine(Usage);
    }

    /// <summary>
    /// A missing object gives false, so the click case falls through to the usage line.
    /// </summary>
    static bool Receives(GameObject go, string method) =>
        go != null && go.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public) != null);

    static void Show()
    {
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string text = go.GetComponent<UILabel>()?.text ?? go.GetComponent<TextMesh>()?.text;
            Console.WriteLine(text == null ? go.name : go.name + ": " + text);
        }
    }
}
