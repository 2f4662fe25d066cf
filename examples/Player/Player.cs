// Does the Unity player's part and no more: creates the "App" object (App and a Camera), drives
// frames, hands each line typed on standard input to the game as keyboard text and writes the
// game's log and each level it requests to its output. When the input ends the application quits
// as the Unity player does.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

public static class Player
{
    public const float FrameTime = 1f / 30f;

    static Player()
    {
        // The Unity player links the native plugins into itself ("__Internal"); here that is the
        // photo album stand-in beside the program.
        NativeLibrary.SetDllImportResolver(typeof(App).Assembly, (name, assembly, searchPath) =>
            name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libphotoalbum.so")) : IntPtr.Zero);
    }

    public static GameObject CreateApp()
    {
        GameObject app = new GameObject("App");
        app.tag = "MainCamera";
        Camera camera = app.AddComponent<Camera>();
        camera.orthographic = true;
        app.AddComponent<App>();
        return app;
    }

    public static void TypeLine(string line)
    {
        UnityEngine.Input.AddInputString(line + "\n");
    }

    public static int Main(string[] args)
    {
        Debug.messageLogged += (type, message) => System.Console.WriteLine(message);
        UnityEngine.Application.levelRequested += name => System.Console.WriteLine("level requested: " + name);

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = System.Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        CreateApp();
        while (!UnityEngine.Application.quitRequested)
        {
            string line;
            if (lines.TryTake(out line))
            {
                TypeLine(line);
            }
            else if (lines.IsCompleted)
            {
                Engine.Frame(FrameTime);
                break;
            }
            Engine.Frame(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }
        Engine.ApplicationQuit();
        return 0;
    }
}
