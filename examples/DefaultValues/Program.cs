using System;
using DevExpress.CodeRush.Core;
using DX_ContextResolver;

// Usage: DefaultValues.exe <context name> [parameters]
// Keeps a few default values, as a context resolver does, and prints the one that answers the query.
class Program
{
	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("Usage: DefaultValues.exe <context name> [parameters]");
			return 1;
		}
		DefaultValueCollection values = new DefaultValueCollection();
		values.Add(new DefaultValue("InClass", "Form", ContextResult.Satisfied));
		DefaultValue anyClass = new DefaultValue("InClass", null, ContextResult.NotSatisfied);
		anyClass.IgnoreParameters = true;
		values.Add(anyClass);
		values.Add(new DefaultValue("InMethod", "", ContextResult.Satisfied));

		foreach (DefaultValue value in values)
			Console.WriteLine("default: {0} = {1}", value, value.ContextResult);

		string parameters = args.Length > 1 ? args[1] : "";
		DefaultValue found = values.Find(args[0], parameters);
		if (found == null)
			Console.WriteLine("{0}({1}): no default value", args[0], parameters);
		else
			Console.WriteLine("{0}({1}): {2}, from {3}", args[0], parameters, found.ContextResult, found);
		return 0;
	}
}
