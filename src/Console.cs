/*
 * Commands are kept by name in a static table. The first registration creates a GameObject whose
 * behaviour survives scene loads and calls the static Update each frame. Update toggles the
 * console and, while it is open, passes the kept line and Run to Input.EditLine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The debug console: ` opens and closes it; while it is open the typed text makes a line and Return
// runs the command named by the line's first word with the line split on spaces.
public static class Console
{
    private static Dictionary<string, CommandHandler> s_commands = new Dictionary<string, CommandHandler>();
    private static string s_line = string.Empty;
    private static ConsoleBehaviour s_behaviour = null;

    public static bool visible { get; private set; }

    public static void LOG(string message)
    {
        Debug.Log(message);
    }

    public static void RegisterCommand(string name, CommandHandler handler, string help, bool flag)
    {
        if (s_behaviour == null)
        {
            s_behaviour = new GameObject("Console").AddComponent<ConsoleBehaviour>();
        }
        // Registering a name again replaces its earlier handler.
        s_commands[name] = handler;
    }

    private static void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.BackQuote))
        {
            visible = !visible;
            // Opening or closing the console clears the typed line, so text from before is not
            // kept.
            s_line = string.Empty;
        }
        if (!visible)
        {
            return;
        }
        s_line = Input.EditLine(s_line, Run, "`");
    }

    private static void Run(string line)
    {
        // RemoveEmptyEntries drops repeated spaces, so "say  hi " gives {"say", "hi"}. A blank
        // line gives no words and is ignored.
        string[] commandInput = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (commandInput.Length == 0)
        {
            return;
        }
        CommandHandler handler;
        // The lookup is case-sensitive, and the handler gets the whole array with the name at
        // index 0.
        if (!s_commands.TryGetValue(commandInput[0], out handler))
        {
            LOG("unknown command " + commandInput[0]);
            return;
        }
        string answer = handler(commandInput);
        if (answer.Length > 0)
        {
            LOG(answer);
        }
    }

    private class ConsoleBehaviour : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            visible = false;
            s_line = string.Empty;
        }

        void Update()
        {
            Console.Update();
        }
    }
}
