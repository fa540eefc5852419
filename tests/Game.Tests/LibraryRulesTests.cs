using System.Runtime.Serialization;
using PG.ObjectPooling;
using PG.StandardExtensions;
using PG.Timespan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LibraryRulesTests : GameTest
    {
        [Fact]
        public void TimespanIsElapsedUntilStartedThenCountsDown()
        {
            // The span counts as elapsed, with 0 left, until StartExecute; just after, the
            // remainder lies between 3590 and 3600, leaving room for time passing.
            var span = new Timespan(3600);
            Assert.True(span.IsElapsed);
            Assert.Equal(0f, span.RemainTime);

            span.StartExecute();

            Assert.False(span.IsElapsed);
            Assert.InRange(span.RemainTime, 3590f, 3600f);
        }

        [Fact]
        public void SerializationInfoGivesTheStoredValueOrTheDefault()
        {
            // These reads return the stored value for a present key and the given default for a
            // missing one.
            var info = new SerializationInfo(typeof(object), new FormatterConverter());
            info.AddValue("Gold", 5);
            info.AddValue("Flag", true);

            Assert.Equal(5, info.GetInt32("Gold", 0));
            Assert.True(info.GetBoolean("Flag", false));
            Assert.Equal(7L, info.GetInt64("Missing", 7L));
            Assert.Equal("none", info.GetValue("Name", "none"));
        }

        [Fact]
        public void ProjectionIsTheFootOfThePerpendicular()
        {
            // Point (2, 0, 5) on the z-axis line gives foot (0, 0, 5) and offset (2, 0, 0); ResetY
            // only zeroes y.
            var point = new Vector3(2, 0, 5);
            var start = Vector3.zero;
            var end = new Vector3(0, 0, 10);

            Assert.Equal(new Vector3(0, 0, 5), MathFunctions.NormalProjectionPointToLine(point, start, end));
            Assert.Equal(new Vector3(2, 0, 0), MathFunctions.NormalVectorToLine(point, start, end));
            Assert.Equal(new Vector3(2, 0, 5), new Vector3(2, 4, 5).ResetY());
        }

        [Fact]
        public void PoolReusesAReturnedInstance()
        {
            // Destroy deactivates and pools the instance; the next Spawn reuses and moves it,
            // while a Spawn with it live gives another.
            var prefab = UnityHost.Prefab("Prop").AddComponent<PoolableObject>();
            var first = prefab.Spawn(Vector3.one);
            first.Destroy();
            Assert.False(first.gameObject.activeSelf);

            var second = prefab.Spawn(new Vector3(0, 0, 9));

            Assert.Same(first, second);
            Assert.True(second.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, 0, 9), second.transform.position);
            Assert.NotSame(second, prefab.Spawn(Vector3.zero));
        }
    }
}
