/*
 * Wraps an Office command bar button as a MenuButton, exposing its face image, style and state and
 * raising a managed Click event. Bitmaps are turned into OLE pictures through
 * NativeMethods.OleCreatePictureIndirect when written, and converted back to Bitmap when read.
 * Adding or removing a Click handler updates the delegate list and then calls HookClickIfNeeded or
 * UnhookClickIfNeeded. ehClick, which matches the COM button's click signature, forwards a click
 * only when it comes from this button's own control instance.
 */
using System;
using System.Drawing;

namespace DevExpress.CodeRush.Menus
{
    using Diagnostics;
    using Win32;

    public partial class MenuButton80 : MenuControl80, IMenuButton
    {
        private bool _ClickHooked;
        /// <summary>
        /// Subscribers of the Click event; when this is null, ehClick and OnClick do nothing.
        /// </summary>
        private MenuButtonClickEventHandler _Click;
        /// <summary>
        /// One args object reused for every COM click, created on first use through ClickArgs.
        /// </summary>
        private MenuButtonClickEventArgs _ClickArgs;

        internal MenuButton80(Microsoft.VisualStudio.CommandBars.CommandBarButton button) : base(button) {}

        /// <summary>
        /// The InstanceId check drops clicks raised for another control instance. The shared args
        /// are filled from this button and handed to the subscribers. Whatever the subscribers
        /// leave in CancelDefault is copied back through the ref parameter before the args are
        /// cleared.
        /// </summary>
        private void ehClick(Microsoft.VisualStudio.CommandBars.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            if (_Click == null)
                return;
            if (Ctrl == null)
                return;
            if (Ctrl.InstanceId != this.Control.InstanceId)   // recived event executing is other instance of MenuControl
                return;
            MenuButtonClickEventArgs args = ClickArgs;
            args.SetValues(this);
            _Click(this, args);
            CancelDefault = args.CancelDefault;
            args.ClearValues();
        }
        /// <summary>
        /// Bitmap pictures are built from the handle and palette and then cloned into a separate
        /// Bitmap, and icon pictures are converted with Icon.ToBitmap; any other picture type
        /// yields null.
        /// </summary>
        private Bitmap GetBitmapFromIPictureDisp(stdole.IPictureDisp pic)
        {
            Bitmap res = null;
            if (pic.Type == (short)stdole.PICTYPE.PICTYPE_BITMAP)
            {
                Bitmap tmpBmp = Image.FromHbitmap(new IntPtr(pic.Handle), new IntPtr(pic.hPal));
                res = tmpBmp.Clone() as Bitmap;
            }
            else if (pic.Type == (short)stdole.PICTYPE.PICTYPE_ICON)
            {
                System.Drawing.Icon icon = Icon.FromHandle((IntPtr)pic.Handle);
                res = icon.ToBitmap();
            }
            return res;
        }

        private MenuButtonClickEventArgs ClickArgs
        {
            get
            {
                if (_ClickArgs == null)
                    _ClickArgs = new MenuButtonClickEventArgs();
                return _ClickArgs;
            }
        }
        /// <summary>
        /// Unhooks the click handler before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnhookClickIfNeeded();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Raises Click directly with the caller's args, bypassing the shared ClickArgs and the
        /// InstanceId check.
        /// </summary>
        public void OnClick(MenuButtonClickEventArgs e)
        {
            if (_Click != null)
                _Click(this, e);
        }

        public Microsoft.VisualStudio.CommandBars.CommandBarButton Button
        {
            get
            {
                return (Microsoft.VisualStudio.CommandBars.CommandBarButton)base.Control;
            }
        }
        public bool ClickAssigned { get { return (_Click != null); } }
        public void CopyFace()
        {
            Button.CopyFace();
        }
        public void PasteFace()
        {
            Button.PasteFace();
        }
        /// <summary>
        /// Restores the built-in face by setting BuiltInFace to true.
        /// </summary>
        public void ResetFace()
        {
            Button.BuiltInFace = true;
        }

        public void SetFace(Bitmap bmp)
        {
            if (bmp == null)
                throw new ArgumentNullException("bmp");

            Button.Picture = NativeMethods.OleCreatePictureIndirect(bmp) as stdole.StdPicture;
        }
        /// <summary>
        /// Both images must be non-null; each is converted to its own OLE picture, the first
        /// becoming Picture and the second Mask.
        /// </summary>
        public void SetFace(Bitmap bmp, Bitmap mask)
        {
            if (bmp == null)
                throw new ArgumentNullException("bmp");
            if (mask == null)
                throw new ArgumentNullException("mask");

            Button.Picture = NativeMethods.OleCreatePictureIndirect(bmp) as stdole.StdPicture;
            Button.Mask = NativeMethods.OleCreatePictureIndirect(mask) as stdole.StdPicture;
        }
        public bool BuiltInFace { get { return Button.BuiltInFace; } }
        /// <summary>
        /// Reads convert the current OLE picture into a new Bitmap rather than handing out the
        /// picture itself; writes reject null.
        /// </summary>
        public Bitmap Face
        {
            get { return GetBitmapFromIPictureDisp(Button.Picture as stdole.IPictureDisp); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                Button.Picture = NativeMethods.OleCreatePictureIndirect(value) as stdole.StdPicture;
            }
        }
        public int FaceID
        {
            get { return Button.FaceId; }
            set { Button.FaceId = value; }
        }
        public ButtonHyperlinkType HyperlinkType
        {
            get { return EnumConverter.ToButtonHyperlinkType(Button.HyperlinkType); }
            set { Button.HyperlinkType = EnumConverter.ToMsoCommandBarButtonHyperlinkType(value); }
        }
        public Bitmap Mask
        {
            get { return GetBitmapFromIPictureDisp(Button.Mask as stdole.IPictureDisp); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                Button.Mask = NativeMethods.OleCreatePictureIndirect(value) as stdole.StdPicture;
            }
        }
        public string ShortcutText
        {
            get { return Button.ShortcutText; }
            set { Button.ShortcutText = value; }
        }
        public ButtonState State
        {
            get { return EnumConverter.ToButtonState(Button.State); }
            set { Button.State = EnumConverter.ToMsoButtonState(value); }
        }
        public ButtonStyle Style
        {
            get { return EnumConverter.ToButtonStyle(Button.Style); }
            set { Button.Style = EnumConverter.ToMsoButtonStyle(value); }
        }
        /// <summary>
        /// Each add or remove updates _Click first and then calls the hook helper with the new
        /// handler list already in place.
        /// </summary>
        public event MenuButtonClickEventHandler Click
        {
            add
            {
                _Click += value;
                HookClickIfNeeded();
            }
            remove
            {
                _Click -= value;
                UnhookClickIfNeeded();
            }
        }
    }
}
