/*
 * Unit tests for data managers: built-in explode and eliminate data are loaded and looked up by
 * id, and BlockSkillDataManager loads a text table in which one row fails to parse.
 */
using Garvibex;
using Xunit;

namespace Garvibex.Tests
{
    public class DataTableTests
    {
        [Fact]
        public void BuiltInExplodeAndEliminateTablesLoadThroughTheirManagers()
        {
            Assert.True(ExplodeDataManager.Instance.LoadData(new BuildinExplodeData().ExplodeData));
            CoreExplodeData explode = ExplodeDataManager.Instance.GetData(120002);
            Assert.Equal(FindBlockMethods.SquareSmall, explode.ExplodeType);
            Assert.Equal(3, explode.ExplodeArg1);
            Assert.Equal(FindBlockMethods.None, ExplodeDataManager.Instance.GetData(120008).ExplodeType);

            Assert.True(EliminateDataManager.Instance.LoadData(new BuildinEliminateData().EliminateData));
            CoreEliminateData eliminate = EliminateDataManager.Instance.GetData(110010);
            Assert.Equal(CoreEliminateType.Nearby, eliminate.EliminateType);
            Assert.Equal(2, eliminate.EliminateArg1);
            Assert.True(eliminate.AutoRecover);
            Assert.False(eliminate.CanEliminateBySkill);
            Assert.True(EliminateDataManager.Instance.GetData(110014).CanEliminateBySkill);
            // An id that no row defines gives null.
            Assert.Null(EliminateDataManager.Instance.GetData(999));
        }

        [Fact]
        public void RowThatItsParserRefusesIsLeftOutAndTheRestLoads()
        {
            // The size column needs width and height; a row with one number can't load.
            string table = "id,name,type,round,attach,fly,target,arg0,arg1,size,centers,totype^"
                + "1,good,1,2,0,fx,3,0,0,2|3,1\"2|3\"4,5|6^"
                + "2,bad,1,2,0,fx,3,0,0,2,,5";
            // LoadData returns false because one row failed, yet the rows that parsed are still
            // kept.
            Assert.False(BlockSkillDataManager.Instance.LoadData(table));
            BlockSkillData good = BlockSkillDataManager.Instance.GetData(1);
            Assert.Equal(BSType.TurnBlock, good.SkillType);
            Assert.Equal(2, good.Centers.Count);
            // In the centers column quotes separate points and a bar separates x from y, so
            // "2|3\"4" yields (2,3) and (3,4).
            Assert.Equal(new Coordinate(3, 4), good.Centers[1]);
            Assert.Null(BlockSkillDataManager.Instance.GetData(2));
            // GetSafeData still returns an object for the refused id, where GetData returns null.
            Assert.NotNull(BlockSkillDataManager.Instance.GetSafeData(2));
        }
    }
}
