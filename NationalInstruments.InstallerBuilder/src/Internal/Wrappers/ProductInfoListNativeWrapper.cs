/*
 * Wraps the native product info list functions in a singleton with virtual methods; every return
 * code is checked by MdfCommonNativeWrapper.Instance.ThrowOnError.
 */
using System;
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    internal  class ProductInfoListNativeWrapper
    {
        private static readonly ProductInfoListNativeWrapper _instance = new ProductInfoListNativeWrapper();

        public static ProductInfoListNativeWrapper Instance
        {
            get { return _instance; }
        }

        protected ProductInfoListNativeWrapper()
        {
        }

        public virtual void Open()
        {
			int errorCode = MDFProdInfoList_Open();
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void Close()
        {
			int errorCode = MDFProdInfoList_Close();
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// The count is also the error code: a negative value throws through ThrowOnError unless an
        /// abort is pending, and zero or more is returned as it is.
        /// </summary>
        public virtual Int32 GetCount()
        {
			int count = MDFProdInfoList_GetCount();
			MdfCommonNativeWrapper.Instance.ThrowOnError(count);
            return count;
        }

        public virtual string GetItemId(UInt32 index)
        {
            object itemId = null;
			int errorCode = MDFProdInfoList_GetItemId(index, out itemId);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
            // Converted by Validator.GetToString only after the error check passes.
            return Validator.GetToString(itemId);
        }
    }
}
