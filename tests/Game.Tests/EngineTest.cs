using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The engine is one world: each test starts from the stand-in's reset, and with no listener
    // left in the game's static event bus by an earlier test.
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Host.Reset();
            ((IDictionary)typeof(Messenger).GetField("m_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }
    }
}
