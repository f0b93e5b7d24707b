/*
 * Wraps the native product preview functions in a singleton whose virtual methods a subclass can
 * override. Each call passes its arguments to one native function and checks the return code with
 * MdfCommonNativeWrapper.Instance.ThrowOnError. That check raises pending messages and throws for
 * a negative code unless a build abort is pending.
 */
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    internal class ProductPreviewNativeWrapper
    {
        private static readonly ProductPreviewNativeWrapper _instance = new ProductPreviewNativeWrapper();
        /// <summary>
        /// Same value, -100, as MdfCommonNativeWrapper.BuildAborted and BuildStatus.Aborted.
        /// </summary>
        internal const int UserAbortedAction = -100;

        public static ProductPreviewNativeWrapper Instance
        {
            get { return _instance; }
        }

        protected ProductPreviewNativeWrapper()
        {
        }

        public virtual void AddProduct(string productId, string flavorId)
        {
			int errorCode = MDFProdPreview_AddProduct(productId, flavorId);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        public virtual void AddProductDone()
        {
			int errorCode = MDFProdPreview_AddProductDone();
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// The native count is also the error code: a negative value throws through ThrowOnError,
        /// and zero or more is returned.
        /// </summary>
        public virtual int GetDependentProdCount()
        {
			int count = MDFProdPreview_GetDependentProdCount();
			MdfCommonNativeWrapper.Instance.ThrowOnError(count);
            return count;
        }

        public virtual void GetDependentProduct(uint index, out string productId, out string flavorId)
        {
            object productIdObj = null;
            object flavorIdObj = null;
			int errorCode = MDFProdPreview_GetDependentProduct(index, out productIdObj, out flavorIdObj);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
            // Both ids are converted with Validator.GetToString only after the error check passes.
            productId = Validator.GetToString(productIdObj);
            flavorId = Validator.GetToString(flavorIdObj);
        }

        /// <summary>
        /// The cost comes back through an out uint that starts at 0, while the int return carries
        /// the error code.
        /// </summary>
        public virtual uint GetMediaCost()
        {
            uint cost = 0;
			int errorCode = MDFProdPreview_GetMediaCost(out cost);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
            return cost;
        }

        /// <summary>
        /// flags defaults to 0; parentHandle is passed as a native-sized unsigned integer.
        /// </summary>
        public virtual void GetUnavailableProducts(string appName, string niProductSynonym, nuint parentHandle, string helpFile, uint flags = 0)
        {
			int errorCode = MDFProdPreview_GetUnavailableProducts(appName,niProductSynonym,parentHandle,helpFile,flags);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// productId goes through Validator.GetToStringNonNull before the call, and only an out
        /// result of exactly 1 is reported as true.
        /// </summary>
        public virtual bool CutSoftDependency(string productId, string dependencyKey)
        {
            int result;
			int errorCode = MDFProdPreview_CutSoftDependency(Validator.GetToStringNonNull(productId), dependencyKey, out result);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
            return (result == 1);
        }

        public virtual void ClearProductList()
        {
			int errorCode = MDFProdPreview_ClearProductList();
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }
    }
}
