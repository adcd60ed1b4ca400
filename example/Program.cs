using System.Globalization;
using UnityEngine;

namespace Example
{
    // The start: builds the world the engine's scenes would hold and runs the engine loop in real
    // time, until Application.Quit or for the seconds given as the first argument.
    public static class Start
    {
        public static void Main(string[] args)
        {
            World.Build();
            Engine.Run(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 0f);
        }
    }
}
