using System;
using System.IO;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Log
{
    // What the code prints to the console (Debug.Log, Application.OpenURL) while it runs.
    public static string Of(Action action)
    {
        // The console is put back in finally, even if the action throws. Otherwise later tests
        // would keep writing into this capture.
        TextWriter console = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Reached only when the action returns. A throwing action's exception propagates once the
        // console is restored.
        return captured.ToString();
    }
}
