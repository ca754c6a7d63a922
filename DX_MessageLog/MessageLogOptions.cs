/*
 * Holds the message log's maximum item count and persists it as a 32-bit integer in the Settings
 * section of a DecoupledStorage. A new instance starts at the default of 2000. LoadFrom overwrites
 * the count from storage and falls back to that default when no value is stored, and SaveTo writes
 * it back. The static Load overloads build a fresh instance and fill it from the given storage or
 * from OptMessageLog.Storage.
 */
using DevExpress.CodeRush.Core;

namespace DX_MessageLog
{
    public class MessageLogOptions
    {
        const int INT_MaxItemCountDefault = 2000;

        const string STR_Settings = "Settings";
        const string STR_MaxItemCount = "MaxItemCount";

        private int _MaxItemCount;

        public MessageLogOptions()
        {
            ResetToDefaults();
        }

        public void ResetToDefaults()
        {
            this._MaxItemCount = INT_MaxItemCountDefault;
        }

        public void SaveTo(DecoupledStorage storage)
        {
            // A null storage leaves the current value untouched instead of failing.
            if (storage == null)
                return;

            storage.WriteInt32(STR_Settings, STR_MaxItemCount, this._MaxItemCount);
        }

        public void LoadFrom(DecoupledStorage storage)
        {
            if (storage == null)
                return;

            this._MaxItemCount = storage.ReadInt32(STR_Settings, STR_MaxItemCount, INT_MaxItemCountDefault);
        }

        public static MessageLogOptions Load()
        {
            return MessageLogOptions.Load(OptMessageLog.Storage);
        }

        public static MessageLogOptions Load(DecoupledStorage storage)
        {
            MessageLogOptions result = new MessageLogOptions();
            // With no storage the caller still gets an instance holding the default of 2000.
            if (storage == null)
                return result;

            result.LoadFrom(storage);
            return result;  
        }
        #region Properties
        public int MaxItemCount
        {
            get
            {
                return _MaxItemCount;
            }
            set
            {
                if (_MaxItemCount == value)
                    return;

                _MaxItemCount = value;
            }
        }
        #endregion

    }
}
