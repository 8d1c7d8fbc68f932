using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The engine is one world: each test starts from the stand-in's reset.
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Host.Reset();
        }
    }
}
