/*
 * Drives a running game with text commands that add and remove effects or wait, then reads the
 * effects UI back from Image components found by name.
 */
using System.Collections;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.UI.Tests
{
    public class EffectsTests
    {
        /// <summary>
        /// Only active children count, so hidden slots stay out; each must hold an Icon child with
        /// a sprite.
        /// </summary>
        private static string[] Icons(Host.Game p_game, string p_group) =>
            p_game.Find(p_group).transform.Cast<Transform>().Where(x => x.gameObject.activeSelf)
                  .Select(x => x.Find("Icon").GetComponent<Image>().sprite.name).ToArray();

        private static string Symbol(Host.Game p_game) =>
            p_game.Find("Symbol").GetComponent<Image>() is var symbol && symbol.enabled ? symbol.sprite.name : null;

        private static float Fill(Host.Game p_game) => p_game.Find("Fill").GetComponent<Image>().fillAmount;

        [Fact]
        public void AddedEffect_ShowsItsConfigIconOnlyForTheWatchedObjectAndHandledDefinitions()
        {
            Host.Game game = Play.InGame();

            // Cold is added for another target and Joy is not a handled definition, so only Hunger
            // shows, and nothing lands in the timed group.
            game.Run("effect add Hunger SettlerPositiveAffection", "effect add Cold SettlerNegativeAffection 0 nobody", "effect add Joy NoAffection");

            Assert.Equal(new[] { "Hunger_Positive_Icon" }, Icons(game, "Status_Group"));
            Assert.Equal("Positive_Symbol", Symbol(game));
            Assert.Empty(Icons(game, "Timed_Group"));
        }

        [Fact]
        public void EffectsPastTheirGroupsLimit_WaitInAQueueUntilAShownOneIsRemoved()
        {
            Host.Game game = Play.InGame();
            game.Run("effect add Hunger NoAffection", "effect add Cold NoAffection", "effect add Sickness NoAffection");
            Assert.Equal(new[] { "Hunger_Icon" }, Icons(game, "Status_Group"));
            Assert.Equal(new[] { "Sickness_Icon" }, Icons(game, "Timed_Group"));

            // Re-adding the queued Cold with negative affection updates it while it waits, so once
            // Hunger's removal frees the single slot Cold shows with the negative symbol.
            game.Run("effect add Cold SettlerNegativeAffection", "effect remove Hunger");
            Assert.Equal(new[] { "Cold_Icon" }, Icons(game, "Status_Group"));
            Assert.Equal("Negative_Symbol", Symbol(game));

            // Hunger now waits behind Cold; removing it from the queue and then Cold leaves the
            // group empty.
            game.Run("effect add Hunger NoAffection", "effect remove Hunger", "effect remove Cold");
            Assert.Empty(Icons(game, "Status_Group"));
        }

        [Fact]
        public void Override_UpdatesTheIconAndATimedFillFollowsProgressUntilMet()
        {
            Host.Game game = Play.InGame();
            game.Run("effect add Hunger NoAffection");
            Assert.Null(Symbol(game));
            game.Run("effect add Hunger SettlerNegativeAffection");
            Assert.Equal(new[] { "Hunger_Negative_Icon" }, Icons(game, "Status_Group"));
            Assert.Equal("Negative_Symbol", Symbol(game));

            game.Run("effect add Sickness NoAffection 2", "wait 1");
            Assert.InRange(Fill(game), 0.4f, 0.6f);
            game.Run("wait 1.5");
            // 2.5 s in total passes the 2 s duration, so the fill sits at exactly 1.
            Assert.Equal(1, Fill(game));
            game.Run("effect add Sickness NoAffection 10");
            // Re-adding with 10 s restarts the fill near 0; re-adding with no duration leaves it
            // there.
            Assert.InRange(Fill(game), 0f, 0.05f);
            game.Run("effect add Sickness NoAffection");
            Assert.InRange(Fill(game), 0f, 0.05f);
        }

        [Fact]
        public void DisplayedEffects_AreOrderedByPriority()
        {
            Host.Game game = Play.InGame();
            game.Run("effect add Sickness NoAffection 1", "wait 0.5", "effect add Hunger NoAffection");
            var effects = game.Panel<Presentation.EffectsUIController>("Gameplay");
            // The private _displayedEffects list is read by reflection; each EffectTuple's Item2
            // holds the priority.
            var displayed = (IEnumerable) typeof(Presentation.EffectsUIController)
                .GetField("_displayedEffects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(effects);

            int[] priorities = displayed.Cast<Presentation.EffectTuple>().Select(x => x.Item2.Priority).ToArray();

            Assert.Equal(2, priorities.Length);
            // Sickness was added first, yet the list must run in rising priority.
            Assert.True(priorities[0] < priorities[1], string.Join(",", priorities));
        }

        [Fact]
        public void ShownIcons_AreClearedBeforeAGameplayLoad()
        {
            string data = Play.NewDataDirectory();
            // The written slot gives SelectNewestSlotToLoadGame something to pick, so it returns
            // true.
            Play.WriteSlot(data, "a", "Camp", 2, System.DateTime.UtcNow);
            Host.Game game = Play.InGame(data);
            game.Run("effect add Hunger NoAffection", "effect add Cold NoAffection", "effect add Sickness NoAffection 5");
            var save = ProjectContainer.Instance.GetElement<ISaveProjectManager>();

            Assert.True(save.SelectNewestSlotToLoadGame());
            save.LoadGameSelectedSlot();

            // Hunger and Sickness were shown and Cold queued; the load must leave both groups
            // empty.
            Assert.Empty(Icons(game, "Status_Group"));
            Assert.Empty(Icons(game, "Timed_Group"));
        }
    }
}
