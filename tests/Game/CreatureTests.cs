/*
 * Checks two rules of the game's creature data. One is a timed stat change laid on a base value
 * and taken back once its checks run out. The other is delete_drop, which frees a list slot and
 * spills what the creature held into the list.
 */
using ElflandReloaded;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The rules of a creature's stats and of the creature list that the maps hold.
    /// </summary>
    public class CreatureTests
    {
        [Fact]
        public void TemporaryChangeIsTakenBackWhenItsTimeRunsOut()
        {
            stats_object stat = new stats_object();
            stat.init(10);
            // After one check the value reads 15. The second check takes the 5 back and leaves
            // delta and time at zero.
            stat.add_temporary(5, 2);
            stat.check();
            Assert.Equal(15, stat.value);
            stat.check();
            Assert.Equal(new short[] { 10, 0, 0 }, new[] { stat.value, stat.delta, stat.time });
        }

        [Fact]
        public void DroppedObjectsKeepWhatTheyHoldAndCarryNoSiblings()
        {
            creature_list_object list = new creature_list_object();
            creature_list_node_object carrier = new creature_list_node_object { x = 40, y = 50 };
            creature_list_node_object bag = new creature_list_node_object();
            creature_list_node_object berry = new creature_list_node_object();
            creature_list_node_object gem = new creature_list_node_object();
            // gem goes into bag, then berry and bag into carrier, so bag's own content rides along
            // inside carrier.
            bag.get(gem);
            carrier.get(berry);
            carrier.get(bag);
            list.add_specific(carrier);

            // Slot 0 is marked with creature number -1. Carrier's objects are appended last picked
            // up first: bag lands at 1 and berry at 2. gem stays inside bag, bag no longer points
            // at a carrier, and berry takes carrier's position 40,50.
            list.delete_drop(0);

            Assert.Equal(-1, list.list[0].creature_number);
            Assert.Same(bag, list.list[1]);
            Assert.Same(berry, list.list[2]);
            Assert.Same(gem, bag.inventory);
            Assert.Null(bag.being_carried);
            Assert.Equal(new short[] { 40, 50 }, new[] { berry.x, berry.y });
        }
    }
}
