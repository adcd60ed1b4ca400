using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the engine stand-in's frames for the tests.
    public static class Play
    {
        public static void For(float seconds, float frame = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame)
                Engine.Step(frame);
        }
    }
}
