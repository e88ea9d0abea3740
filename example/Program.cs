// The start: builds the scene, runs its first frame, then takes the player's keyboard and mouse as
// typed lines on standard input, one command a line, and prints what the game logs.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string rest = string.Join(" ", words.Skip(1));
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            try
            {
                switch (words[0])
                {
                    case "press": Input.Press(Enum.Parse<KeyCode>(rest, true)); Engine.Frame(); break;
                    case "scroll": Input.SetAxis("Mouse ScrollWheel", Number(1)); Engine.Frame(); break;
                    case "look": Input.SetAxis("Mouse X", Number(1)); Input.SetAxis("Mouse Y", Number(2)); Engine.Frame(); break;
                    case "move": Input.SetAxis("Horizontal", Number(1)); Input.SetAxis("Vertical", Number(2)); break;
                    case "pointer": Input.mousePosition = new Vector3(Number(1), Number(2), 0); break;
                    case "click":
                        if (!GameScene.Click(rest)) Console.WriteLine("no button named " + rest);
                        Engine.Frame();
                        break;
                    case "wait": Engine.Run(Number(1)); break;
                    case "show": Show(rest); break;
                    default: Console.WriteLine("unknown command: " + line); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("unknown command: " + line);
            }
        }
    }

    // The renderer's stand-in: the active hierarchy under NAME, a line an object.
    static void Show(string name)
    {
        GameObject from = name == "" ? null : GameScene.Find(name);
        if (name != "" && from == null)
        {
            Console.WriteLine("nothing named " + name);
            return;
        }
        foreach ((GameObject go, int depth) in GameScene.Active(from))
        {
            string text = new string(' ', depth * 2) + go.name + " " + go.transform.position;
            TMP_Text tmp = go.GetComponent<TMP_Text>();
            if (tmp != null) text += " \"" + tmp.text.Replace("\n", "\\n") + "\"";
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) text += " value " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
            Console.WriteLine(text);
        }
    }
}
