/*
 * Wraps a Visual Studio command bar (the Office CommandBars COM object) behind the MenuBar
 * abstraction. Most properties forward straight to the underlying bar, and enums are converted
 * through EnumConverter. The COM collections are 1-based while this API is 0-based, so every index
 * that crosses the boundary is shifted by one. Controls handed back to callers come from
 * Manager.Menus.GetControl rather than being constructed here. After Dispose clears the wrapped
 * bar, every member that reads Bar throws ObjectDisposedException.
 */
using System;
using System.Collections;

namespace DevExpress.CodeRush.Menus
{
    using Diagnostics;
    using VSCore;

    public class MenuBar80 : MenuBar
    {
        /// <summary>
        /// The wrapped COM command bar; it becomes null only after Dispose, and the Bar property
        /// turns that into ObjectDisposedException.
        /// </summary>
        private Microsoft.VisualStudio.CommandBars.CommandBar _Bar;

        /// <summary>
        /// Looks the bar up by name in the command bar collection of MenuManager80; the cast
        /// requires Manager.Menus to be a MenuManager80.
        /// </summary>
        internal MenuBar80(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            // Any failure here, including an unknown name or a failed cast, is logged with the
            // name and rethrown unchanged with throw; this keeps the original stack trace, and
            // Initialize never runs for a bar that was not found.
            try
            {
                this._Bar = ((MenuManager80)Manager.Menus).CommandBars[name];
            }
            catch (Exception ex)
            {
                Diagnostics.Menus.Log.SendException(string.Format("Could not retrieve CommandBar with the name, \"{0}\"", name), ex);
                throw;
            }
            Initialize();
        }
        /// <summary>
        /// Wraps an already obtained command bar; null is rejected so that _Bar is set before
        /// Initialize runs.
        /// </summary>
        internal MenuBar80(Microsoft.VisualStudio.CommandBars.CommandBar bar)
        {
            if (bar == null)
                throw new ArgumentNullException("bar");
            this._Bar = bar;
            Initialize();
        }

        /// <summary>
        /// Guarded accessor that every public member uses instead of _Bar, so use after Dispose
        /// fails with ObjectDisposedException rather than a NullReferenceException.
        /// </summary>
        internal Microsoft.VisualStudio.CommandBars.CommandBar Bar
        {
            get
            {
                if (_Bar == null)
                    throw new ObjectDisposedException("Bar");
                return _Bar;
            }
        }

        /// <summary>
        /// Depth-first search of bar's controls in COM order (positions 1 to Count). Each control
        /// is tested for a match before its popup submenu is searched, and the first hit at any
        /// depth ends the search. ControlType.Any skips the type test, and captions are compared
        /// with ordinal, case-sensitive string equality. Returns null when nothing matches.
        /// </summary>
        private IMenuControl FindByCaption(Microsoft.VisualStudio.CommandBars.CommandBar bar, ControlType type, string caption, bool recursive)
        {
            IMenuControl res = null;

            Microsoft.VisualStudio.CommandBars.CommandBarControls controls = bar.Controls;
            for (int i = 1; i <= controls.Count; i++)
            {
                Microsoft.VisualStudio.CommandBars.CommandBarControl cntrl = controls[i];
                if (((type == ControlType.Any) || (cntrl.Type == EnumConverter.ToMsoControlType(type))) && (cntrl.Caption == caption))
                {
                    res = Manager.Menus.GetControl(cntrl);
                    break;
                }

                // Only popups have a child command bar to descend into; a null result from the
                // submenu lets the loop continue with the next sibling.
                if (recursive && (cntrl is Microsoft.VisualStudio.CommandBars.CommandBarPopup))
                {
                    res = FindByCaption((cntrl as Microsoft.VisualStudio.CommandBars.CommandBarPopup).CommandBar, type, caption, recursive);
                    if (res != null)
                        break;
                }
            }
            return res;
        }

        /// <summary>
        /// Base disposal runs first and then the reference is dropped; from then on Bar throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _Bar = null;
        }
        /// <summary>
        /// Two wrappers are equal when both are exactly MenuBar80 (not subclasses) and their bars
        /// share the same Name, so separate wrappers of one bar compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (obj.GetType() != typeof(MenuBar80))
                return false;

            return Bar.Name == ((MenuBar80)obj).Bar.Name;
        }
        public override int GetHashCode()
        {
            return Bar.GetHashCode();
        }
        public override string ToString()
        {
            return Bar.Name;
        }
        public override void Delete()
        {
            Bar.Delete();
        }
        public override void Reset()
        {
            Bar.Reset();
        }
        /// <summary>
        /// Shows the bar only when it is positioned as a popup; for any other position the call
        /// does nothing.
        /// </summary>
        public override void ShowPopup(int x, int y)
        {
            if (Bar.Position == Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarPopup)
                Bar.ShowPopup(x, y);
        }
        /// <summary>
        /// Passing Type.Missing omits both optional COM coordinates, which leaves the placement to
        /// the command bar.
        /// </summary>
        public override void ShowPopup()
        {
            if (Bar.Position == Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarPopup)
                Bar.ShowPopup(System.Type.Missing, System.Type.Missing);
        }
        public override bool AdaptiveMenu
        {
            get { return Bar.AdaptiveMenu; }
            set { Bar.AdaptiveMenu = value; }
        }
        public override bool BuiltIn { get { return Bar.BuiltIn; } }
        /// <summary>
        /// Writes are silently ignored for built-in bars, while reads always go through.
        /// </summary>
        public override string Context
        {
            get { return Bar.Context; }
            set { if (!Bar.BuiltIn) Bar.Context = value; }
        }
        public override bool Enabled
        {
            get { return Bar.Enabled; }
            set { Bar.Enabled = value; }
        }
        public override int Height
        {
            get { return 0; }
            set { Bar.Height = value; }
        }
        public override int ID { get { return Bar.Id; } }
        /// <summary>
        /// The COM Index is 1-based; for example, the first bar reports 1, which is exposed here as
        /// 0.
        /// </summary>
        public override int Index { get { return Bar.Index - 1; } }
        public override int Left
        {
            get { return Bar.Left; }
            set { Bar.Left = value; }
        }
        public override string LocalizedName
        {
            get { return Bar.NameLocal; }
            set { Bar.NameLocal = value; }
        }
        public override string Name
        {
            get { return Bar.Name; }
            set { Bar.Name = value; }
        }
        public override object Parent { get { return Bar.Parent; } }
        public override BarPosition Position
        {
            get { return EnumConverter.ToBarPosition(Bar.Position); }
            set { Bar.Position = EnumConverter.ToMsoBarPosition(value); }
        }
        public override BarProtection Protection
        {
            get { return EnumConverter.ToBarProtection(Bar.Protection); }
            set { Bar.Protection = EnumConverter.ToMsoBarProtection(value); }
        }
        public override int RowIndex
        {
            get { return Bar.RowIndex; }
            set { Bar.RowIndex = value; }
        }
        public override int Top
        {
            get { return Bar.Top; }
            set { Bar.Top = value; }
        }
        public override BarType Type { get { return EnumConverter.ToBarType(Bar.Type); } }
        public override bool Visible
        {
            get { return Bar.Visible; }
            set { Bar.Visible = value; }
        }
        public override int Width
        {
            get { return Bar.Width; }
            set { Bar.Width = value; }
        }
        /// <summary>
        /// Enumerates live over Bar.Controls, so Count is re-read on every step.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            return new MenuControlEnumerator(Bar.Controls);
        }
        /// <summary>
        /// Appends a control at the end of the bar. Type.Missing omits the id, parameter and
        /// position arguments, and temporary = true marks the control as temporary, which Office
        /// command bars delete when the host application closes.
        /// </summary>
        public override IMenuControl Add(Menus.ControlType type)
        {
            object cntrlType = EnumConverter.ToMsoControlType(type);
            object id = System.Type.Missing;
            object parameter = System.Type.Missing;
            object before = System.Type.Missing;
            object temporary = true;
            Microsoft.VisualStudio.CommandBars.CommandBarControl control = Bar.Controls.Add(cntrlType, id, parameter,
                before, temporary);
            return Manager.Menus.GetControl(control);
        }
        /// <summary>
        /// Delegates to the command bar's own FindControl. ControlType.Any and a null tag become
        /// Type.Missing so those criteria are left out, and the visibility argument is always
        /// omitted. Returns null when the COM search finds nothing, otherwise the wrapper from
        /// GetControl.
        /// </summary>
        public override IMenuControl Find(ControlType type, string tag, bool recursive)
        {
            object cntrlType = (type != ControlType.Any) ? EnumConverter.ToMsoControlType(type) : System.Type.Missing;
            object id = System.Type.Missing;
            object tagParam = (tag != null) ? tag : System.Type.Missing;
            object visible = System.Type.Missing;
            object recur = recursive;
            Microsoft.VisualStudio.CommandBars.CommandBarControl control = Bar.FindControl(cntrlType, id, tagParam,
                visible, recur);
            if (control != null)
                return Manager.Menus.GetControl(control);

            return null;
        }
        /// <summary>
        /// Validates the caption up front, then starts the recursive caption search at this bar.
        /// </summary>
        public override IMenuControl FindByCaption(ControlType type, string caption, bool recursive)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");

            return FindByCaption(Bar, type, caption, recursive);
        }
        /// <summary>
        /// Accepts only 0 to Count-1, then shifts the index to 1-based and passes it as the Before
        /// argument, so the new control takes that position and the existing control there moves
        /// down. Example: index 2 becomes Before = 3, which places the new control third (0-based
        /// index 2).
        /// </summary>
        public override IMenuControl Insert(int index, Menus.ControlType type)
        {
            Microsoft.VisualStudio.CommandBars.CommandBarControls cntrls = Bar.Controls;
            if ((index < 0) || (index >= cntrls.Count))
                throw new ArgumentOutOfRangeException("index", index, string.Format("index is out of range. Valid values are 0 to {0}", cntrls.Count - 1));

            index++;
            object cntrlType = EnumConverter.ToMsoControlType(type);
            object id = System.Type.Missing;
            object parameter = System.Type.Missing;
            object before = index;
            object temporary = true;
            Microsoft.VisualStudio.CommandBars.CommandBarControl control = cntrls.Add(cntrlType, id, parameter,
                before, temporary);

            return Manager.Menus.GetControl(control);
        }
        /// <summary>
        /// Deletes the control at a 0-based position; for example, index 0 deletes COM item 1.
        /// Delete is called with false as its temporary flag.
        /// </summary>
        public override void RemoveAt(int index)
        {
            Microsoft.VisualStudio.CommandBars.CommandBarControls cntrls = Bar.Controls;
            if ((index < 0) || (index >= cntrls.Count))
                throw new ArgumentOutOfRangeException("index", index, string.Format("index is out of range. Valid values are 0 to {0}", cntrls.Count - 1));

            index++;
            Microsoft.VisualStudio.CommandBars.CommandBarControl control = cntrls[index];
            control.Delete(false);
        }
        public override int Count { get { return Bar.Controls.Count; } }
        /// <summary>
        /// Uses the same 0-based range check and +1 shift as Insert and RemoveAt; the returned
        /// control comes from GetControl.
        /// </summary>
        public override IMenuControl this[int index]
        {
            get
            {
                Microsoft.VisualStudio.CommandBars.CommandBarControls cntrls = Bar.Controls;
                if ((index < 0) || (index >= cntrls.Count))
                    throw new ArgumentOutOfRangeException("index", index, string.Format("index is out of range. Valid values are 0 to {0}", cntrls.Count - 1));

                index++;
                return Manager.Menus.GetControl(cntrls[index]);
            }
        }

        /// <summary>
        /// Forward-only enumerator over a live COM control collection; position 0 means before the
        /// first item, and positions 1 to Count are valid.
        /// </summary>
        private class MenuControlEnumerator : IEnumerator
        {
            private Microsoft.VisualStudio.CommandBars.CommandBarControls _Controls;
            private int _Index;

            public MenuControlEnumerator(Microsoft.VisualStudio.CommandBars.CommandBarControls controls)
            {
                _Controls = controls;
                _Index = 0;
            }

            /// <summary>
            /// Advances first and then tests, so on an empty collection the first call returns
            /// false; past the end, further calls keep returning false.
            /// </summary>
            public bool MoveNext()
            {
                _Index++;
                return ((_Index >= 1) && (_Index <= _Controls.Count));
            }

            public void Reset()
            {
                _Index = 0;
            }

            /// <summary>
            /// Throws before the first MoveNext and after the end; each read wraps the COM item
            /// through GetControl.
            /// </summary>
            public object Current
            {
                get
                {
                    if ((_Index < 1) || (_Index > _Controls.Count))
                        throw new InvalidOperationException();

                    return Manager.Menus.GetControl(_Controls[_Index]);
                }
            }
        }
    }
}
