/*
 * Pairs a name and parameter string with a ContextResult and decides whether a requested name and
 * parameters select it. Names must match exactly, and so must parameters unless IgnoreParameters
 * is set.
 */
using System.Windows.Forms;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.PlugInCore;

namespace DX_ContextResolver
{
	public class DefaultValue
	{
		private string _Name;
        private string _Parameters;
		private ContextResult _ContextResult;
		/// <summary>
		/// False by default, so a new entry matches only its exact parameters until the setter
		/// turns this on.
		/// </summary>
		private bool _IgnoreParameters;

		public DefaultValue(string name, string parameters, ContextResult contextResult)
		{
			this._Name = name;
			this._Parameters = parameters;
            this._ContextResult = contextResult;
		}

        /// <summary>
        /// Only the result can be replaced, because name and parameters are fixed at construction
        /// and matching never changes.
        /// </summary>
        public void SetContextResult(ContextResult contextResult)
        {
            this._ContextResult = contextResult;
        }

		public string Name
		{
			get { return _Name; }
		}

        public string Parameters
		{
			get { return _Parameters; }
		}

		public ContextResult ContextResult
		{
			get {return _ContextResult;}
		}

		public bool IgnoreParameters
		{
			get { return _IgnoreParameters; }
			set { _IgnoreParameters = value; }
		}

		public bool Matches(string name, string parameters)
		{
            if (name != this._Name) return false; // if the names do not match, get out-- no way to match.
			if (_IgnoreParameters) return true; // if we are ignoring the parameters, it doesn't matter if the parameters match.
            return (parameters == this._Parameters); // return whether they match.
		}

		public override string ToString()
		{
            string parametersText;

            // For name Foo and parameters a, b this yields Foo(a, b), or Foo(...) when parameters
            // are ignored.
            if (_IgnoreParameters) parametersText = "...";
            else parametersText = this._Parameters;

            return string.Format("{0}({1})", this._Name, parametersText);
		}

	}
}
