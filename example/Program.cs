// The start: builds the scene and runs it on the host loop, which reads input lines from standard
// input (press, click, drag, key, twist, notification, wait, screen, quit; see
// stubs/Host/HostLoop.cs).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        PXWScene.Build();
        HostLoop.Run(Console.In, Console.Out);
    }
}
