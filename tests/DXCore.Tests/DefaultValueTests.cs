/*
 * Tests DefaultValueCollection.Find and DefaultValue.ToString. Find needs both the name and the
 * parameters to match, unless an entry ignores parameters, and an entry inserted ahead of an exact
 * match is found first.
 */
using DevExpress.CodeRush.Core;
using DX_ContextResolver;
using Xunit;

namespace DXCore.Tests
{
	public class DefaultValueTests
	{
		[Fact]
		public void FindMatchesNameAndParametersUnlessParametersAreIgnored()
		{
			DefaultValueCollection values = new DefaultValueCollection();
			DefaultValue inClass = new DefaultValue("InClass", "Form", ContextResult.Satisfied);
			DefaultValue inMethod = new DefaultValue("InMethod", "", ContextResult.NotSatisfied);
			values.Add(inClass);
			values.Add(inMethod);

			Assert.Same(inClass, values.Find("InClass", "Form"));
			Assert.Null(values.Find("InClass", "Control"));
			Assert.Null(values.Find("InStruct", "Form"));

			// Its parameters are null, but IgnoreParameters lets it match any parameter string
			// given for InClass.
			DefaultValue anyClass = new DefaultValue("InClass", null, ContextResult.NotSatisfied);
			anyClass.IgnoreParameters = true;
			// Inserted at index 0, ahead of inClass, so Find returns it for both Form and Control,
			// and inClass moves to index 1.
			values.Insert(0, anyClass);
			Assert.Same(anyClass, values.Find("InClass", "Form"));
			Assert.Same(anyClass, values.Find("InClass", "Control"));
			Assert.Equal(1, values.IndexOf(inClass));

			// After removal the exact entry is found again, and IndexOf gives -1 for an entry not
			// in the list.
			values.Remove(anyClass);
			Assert.Same(inClass, values.Find("InClass", "Form"));
			Assert.Equal(-1, values.IndexOf(anyClass));
		}

		[Fact]
		public void ToStringShowsParametersOrAnEllipsisWhenIgnored()
		{
			DefaultValue value = new DefaultValue("InClass", "Form", ContextResult.Satisfied);
			// With IgnoreParameters set, the parameter text is shown as an ellipsis.
			Assert.Equal("InClass(Form)", value.ToString());
			value.IgnoreParameters = true;
			Assert.Equal("InClass(...)", value.ToString());
		}
	}
}
