/*
 * Wraps the native MAX support product info functions in a singleton with virtual methods. Return
 * codes are checked by MdfCommonNativeWrapper.Instance.ThrowOnError, and each product and flavor
 * id pair is turned into an IProductFlavor.
 */
using System;
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    internal class ProductInfoMaxSupportNativeWrapper
    {
        private static readonly ProductInfoMaxSupportNativeWrapper _instance = new ProductInfoMaxSupportNativeWrapper();

        public static  ProductInfoMaxSupportNativeWrapper Instance
        {
            get
            {
                return _instance;
            }
        }

        protected ProductInfoMaxSupportNativeWrapper()
        {
        }

        public virtual void SetConfigFiles(string fullPathToConfigFile)
        {
			int errorCode = MDFProdInfoMAXSupport_SetConfigFiles(fullPathToConfigFile);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

		/// <summary>
		/// A return of -1 skips ThrowOnError and goes back to the caller, so it neither throws nor
		/// drains messages. Any other negative value throws unless an abort is pending.
		/// </summary>
		public virtual int GetCountProductIds()
		{
			int retVal = MDFProdInfoMAXSupport_GetCountProductIds();
			if (retVal != -1)
			{
				MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
			}
			return retVal;
		}

		public virtual IProductFlavor GetProductAndFlavorId(UInt32 index)
        {
            object productId, flavorId;
			int errorCode = MDFProdInfoMAXSupport_GetProductAndFlavorId(index, out productId, out flavorId);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);

            // Both ids are converted with Validator.GetToStringNonNull, then looked up through
            // InstallerBuilderHelper.GetInstalledProductById.
            return InstallerBuilderHelper.GetInstalledProductById(Validator.GetToStringNonNull(productId), Validator.GetToStringNonNull(flavorId));
        }
    }
}
