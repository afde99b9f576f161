/*
 * Concrete battle commands, each passing its own CoreCommandType to the base constructor so a
 * consumer can branch on Type and cast to the matching class. Most of them only carry values set
 * by their creator. The rebirth command tallies blocks per base type. The block-collect command
 * wraps a block counter built over a pan. The eliminate-info command holds per-type elimination
 * counts that sort largest first.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex.Core{

	public class CoreAttackCommand : CoreCommand
	{

		public CoreAttackCommand() : base(CoreCommandType.Attack)
        {
        }

        /// <summary>
        /// Fixed at two entries. Nothing in this class fills them or checks indexes into them.
        /// </summary>
        public BlockType[] BlockTypes = new BlockType[2];

		public int Count {
			get;
			set;
		}
		
		public bool IsMiss {
			get;
			set;
		}
		
		public bool IsResist {
			get;
			set;
		}

        public CoreAttackType AttackType {
            get;
            set;
        }
    }


    public class CoreFixTargetCommand : CoreCommand
    {

        public CoreFixTargetCommand()
            : base(CoreCommandType.FixTarget)
        {
        }

        public BlockType BlockType
        {
            get;
            set;
        }

        public BattleCharController Target
        {
            get;
            set;
        }

    }

    public class CoreBossShieldDestoryCommand : CoreCommand
    {
        public CoreBossShieldDestoryCommand()
            : base(CoreCommandType.ShiedlDestory)
        {
        }

    }



    public class CoreRebirthCommand : CoreCommand
    {

        public CoreRebirthCommand() : base(CoreCommandType.Rebirth)
        {
            // The five base types are seeded with zero so that AddBlock only has to increment an
            // existing key.
            TypeCountPair.Add(BlockType.Warrior, 0);
            TypeCountPair.Add(BlockType.Sniper, 0);
            TypeCountPair.Add(BlockType.Healer, 0);
            TypeCountPair.Add(BlockType.Wizard, 0);
            TypeCountPair.Add(BlockType.Assassin, 0);
        }

        public void AddBlock(CoreBlock block)
        {
            // The block's data id is cast straight to BlockType. An id outside the five seeded
            // keys is logged and not counted.
            BlockType type = (BlockType)block.Data.Id;
           if (TypeCountPair.ContainsKey(type))
            {
                TypeCountPair[type]++;
            }
            else
            {
                Debug.Log("Not a base type");
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this dictionary already exists
        /// when the constructor adds to it.
        /// </summary>
        public Dictionary<BlockType, int> TypeCountPair = new Dictionary<BlockType, int>();
    }


    public class CoreCollectCommand : CoreCommand
    {

        public CoreCollectCommand() : base(CoreCommandType.Collect)
        {
        }

        public BlockType BlockType
        {
            get;
            set;
        }
    }

    public class CoreBlockCollectCommand : CoreCommand
    {

        public CoreBlockCollectCommand(CoreBlockPan pan)
            : base(CoreCommandType.BlockCollect)
        {
            // The counter is built over the pan given here, and Clear forwards to it.
            counter = new CoreBlockCounter(pan);
        }

        public void Clear()
        {
            counter.Clear();
        }

        public CoreBlockCounter counter;
    }

    public class BlockEliminateInfo : System.IComparable<BlockEliminateInfo> {

        public BlockType type;

        public CoreAttackType attackType;

        public int count;

        public int CompareTo(BlockEliminateInfo other)
        {
            if (other == null)
            {
                return 1;
            }
            // Comparing other's count to this count reverses the order, so a sort puts larger
            // counts first: counts 3 and 7 sort as 7, 3. Returning 1 for null places null entries
            // first.
            return other.count.CompareTo(count);
        }

    }
    
    public class CoreEliminateInfoCommand : CoreCommand
    {

        public CoreEliminateInfoCommand()
            : base(CoreCommandType.EliminateInfo)
        {
        }

        public List<BlockEliminateInfo> info = new List<BlockEliminateInfo>();
    }
}
