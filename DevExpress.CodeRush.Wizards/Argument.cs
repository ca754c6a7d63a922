/*
 * A name and value pair that ReplaceArguments substitutes for each %Name% token.
 */
namespace DevExpress.CodeRush.Wizards
{
	public struct Argument
	{
		public readonly string Name;
		public readonly string Value;
		
		public Argument(string name, string value)
		{ 
			this.Name = name;
			this.Value = value;
		}
	}
}
