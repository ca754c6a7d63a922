/*
 * Checks the process-wide MasterLog through LogObject: the nesting that Enter and Exit give,
 * trimming past capacity, and the text that SendMethod writes.
 */
using System.Drawing;
using DevExpress.CodeRush.Diagnostics;
using Xunit;

namespace DXCore.Tests
{
	public class MasterLogTests
	{
		// Enter/Exit nest the log's lines; past its capacity the oldest go, and the lines left keep their nesting.
		[Fact]
		public void TheLogNestsEnteredLinesAndDropsTheOldestPastItsCapacity()
		{
			LogObject log = new LogObject("Nesting", Color.White);
			// Capacity is saved and restored in finally because MasterLog.Items is shared with
			// other tests.
			int capacity = MasterLog.Items.Capacity;
			try
			{
				MasterLog.Items.Clear();
				// With capacity 3, the four lines sent next leave only the last three, so "first"
				// is dropped.
				MasterLog.Items.Capacity = 3;
				log.SendMsg("first");
				log.Enter("parent");
				log.SendStrings("child", new string[] { "data" });
				log.Exit("done");

				Assert.Equal(new string[] { "parent", "child", "done" }, new string[] { MasterLog.Items[0].Message, MasterLog.Items[1].Message, MasterLog.Items[2].Message });
				// The Enter line is a root (-1), and both the child and the Exit line point at
				// index 0, the "parent" line.
				Assert.Equal(-1, MasterLog.Items[0].ParentIndex);
				Assert.Equal(0, MasterLog.Items[1].ParentIndex);
				Assert.Equal(0, MasterLog.Items[2].ParentIndex);
				Assert.True(MasterLog.Items[1].HasData);

				// A fifth line drops "parent", leaving child, done and last. Child lost its parent
				// and becomes a root, and the new line is a root because Exit closed the nesting.
				log.SendMsg("last");
				Assert.Equal("child", MasterLog.Items[0].Message);
				Assert.Equal(-1, MasterLog.Items[0].ParentIndex);
				Assert.Equal(-1, MasterLog.Items[2].ParentIndex);
			}
			finally
			{
				MasterLog.Items.Capacity = capacity;
			}
		}

		// SendMethod names its caller and the values given, called with values or without.
		[Fact]
		public void SendMethodNamesItsCaller()
		{
			LogObject log = new LogObject("Methods", Color.White);
			// The message is Class.Method followed by the arguments' text in parentheses, and
			// empty parentheses when no values are given.
			log.SendMethod(1, "two");
			Assert.Equal("MasterLogTests.SendMethodNamesItsCaller(1, two)", MasterLog.Items[MasterLog.Items.Count - 1].Message);
			log.SendMethod();
			Assert.Equal("MasterLogTests.SendMethodNamesItsCaller()", MasterLog.Items[MasterLog.Items.Count - 1].Message);
		}
	}
}
