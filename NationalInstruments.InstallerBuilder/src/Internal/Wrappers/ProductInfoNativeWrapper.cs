/*
 * Wraps the native MDF product-information functions behind one shared instance. Queries take a
 * product id, and the flavor and soft-dependency queries also take a flavor id and an index. Each
 * method makes one native call, hands its return code to the common wrapper's ThrowOnError, then
 * turns the native object outputs into strings through Validator. Most members are virtual and the
 * constructor is protected, so a subclass can replace individual queries.
 */
using System;
using static NationalInstruments.Mdf.MdfFunctions;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    /// <summary>
    /// Singleton for per-product queries keyed by product id. Each call throws on a negative native
    /// code through the common wrapper.
    /// </summary>
    internal class ProductInfoNativeWrapper
    {
        /// <summary>
        /// Built once by the static initializer; Instance hands back this same object on every
        /// access.
        /// </summary>
        private static readonly ProductInfoNativeWrapper _instance = new ProductInfoNativeWrapper();

        public static ProductInfoNativeWrapper Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Protected, so outside code goes through Instance while a subclass can still be
        /// constructed.
        /// </summary>
        protected ProductInfoNativeWrapper()
        {
        }

        public virtual void GetInfo(string productId, out string name, out string description, out ILocation locationInfo)
        {
            // Distribution is kept whenever the native type value is not a defined
            // InstallerLocationType. The initial typeInt is always overwritten by the out value.
            InstallerLocationType type = InstallerLocationType.Distribution;

            Int32 typeInt = 1;
            object pathObject = null;
            object titleObject = null;
            object productNameObject = null;
            object productDescriptionObject = null;

			// The native outputs come back in the order name, description, path, title, type. The
			// status is checked before any of them is read, so an error throws before the out
			// parameters are set.
			int errorCode = MDFProdInfo_GetInfo(productId, out productNameObject, out productDescriptionObject, out pathObject, out titleObject, out typeInt);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);

			name = Validator.GetToString(productNameObject);
			description = Validator.GetToString(productDescriptionObject);
            if (Enum.IsDefined(typeof(InstallerLocationType), (InstallerLocationType)typeInt))
            {
                type = (InstallerLocationType)typeInt;
            }
            // The path and title are passed to InstallerLocation in that order, with the type
            // chosen above.
            locationInfo = new InstallerLocation(Validator.GetToString(pathObject), Validator.GetToString(titleObject), type);
        }

        public virtual string GetOtherInfo(string productId, ProductInformationType infoType)
        {
            object otherInfo = null;
			// The enum is passed to the native side as its underlying int value.
			int errorCode = MDFProdInfo_GetOtherInfo(productId, (int)infoType, out otherInfo);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
            return Validator.GetToString(otherInfo);
        }

        public virtual Int32 GetFlavorCount(string productId)
        {
			// The native count doubles as the error code. A negative value throws unless a build
			// abort is pending.
			Int32 flavorCount = MDFProdInfo_GetFlavorCount(productId);
			MdfCommonNativeWrapper.Instance.ThrowOnError(flavorCount);
            // A count of zero or more passes through unchanged. When ThrowOnError does not throw
            // for a negative value, that negative value is returned as the count.
            return flavorCount;
        }

        /// <summary>
        /// The native call returns values in this order: id, visibility, display name, description,
        /// activation and media cost. flavIdObj holds the display name.
        /// </summary>
        public virtual void GetFlavorInfo(
            string productId,
            Int32 index,
            out string flavorId,
            out bool isVisibleForDeployment,
            out string displayName,
            out string description,
            out bool requiresActivation,
            out UInt32 mediaCost)
        {
            object flavorIdObj = null;
            object flavIdObj = null;
            object descObj = null;
			Int32 requiresActivationInt = 0;
            Int32 isVisibleForDeploymentInt = 0;

			// The index is cast to uint unchecked, so -1 becomes 4294967295.
			int errorCode = MDFProdInfo_GetFlavorInfo(productId, (uint)index, out flavorIdObj, out isVisibleForDeploymentInt, out flavIdObj, out descObj, out requiresActivationInt, out mediaCost);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
            flavorId = Validator.GetToString(flavorIdObj);
            displayName = Validator.GetToString(flavIdObj);
            description = Validator.GetToString(descObj);
            // Any nonzero value counts as true.
            isVisibleForDeployment = (isVisibleForDeploymentInt == 0 ? false : true);
            requiresActivation = (requiresActivationInt == 0 ? false : true);
        }

        public virtual Int32 GetProductSoftDependencyCount(string productId, string flavorId)
		{
			int count = 0;
			// The initial zero is overwritten by the native out value.
			int errorCode = MDFProdInfo_GetProductSoftDependencyCount(productId, flavorId, out count);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
			return count;
		}

        public virtual void GetProductSoftDependencyInfo(string productId, string flavorId, Int32 index, out string dependencyProductId, out string description, out string dependencyName, out string dependencyKey)
        {
            object dependencyProductIdObj = null;
            object descriptionObj = null;
            object dependencyNameObj = null;
            object dependencyKeyObj = null;

			// Here the index goes to the native call as a signed value, without the uint cast that
			// GetFlavorInfo applies.
			int errorCode = MDFProdInfo_GetProductSoftDependencyInfo(productId, flavorId, index, out dependencyProductIdObj, out descriptionObj, out dependencyNameObj, out dependencyKeyObj);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);

			// The four strings are assigned only after the status check succeeds, in the order the
			// native call returned them.
			dependencyProductId = Validator.GetToString(dependencyProductIdObj);
			description = Validator.GetToString(descriptionObj);
			dependencyName = Validator.GetToString(dependencyNameObj);
			dependencyKey = Validator.GetToString(dependencyKeyObj);
        }

        /// <summary>
        /// infoType is taken as a raw Int32 here, not as ProductInformationType, and is passed
        /// through unchanged.
        /// </summary>
        public virtual string GetProductSoftDependencyOtherInfo(string productId, string flavorId, Int32 index, Int32 infoType)
		{
			object otherInfo = null;
			int errorCode = MDFProdInfo_GetProductSoftDependencyOtherInfo(productId, flavorId, index, infoType, out otherInfo);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
			return Validator.GetToString(otherInfo);
		}

        public virtual void SetDistributionPath(string productId, string distributionPath)
        {
			// The call has no output, so the only effect seen here is the status check that
			// follows.
			int errorCode = MDFProdInfo_SetDistributionPath(productId, distributionPath);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
        }

        /// <summary>
        /// Internal and not virtual, so unlike the other queries a subclass cannot override it.
        /// </summary>
        internal string GetFlavorOtherInfo(string productId, string flavorId, int infoType)
        {
            object otherInfo = null;
			int errorCode = MDFProdInfo_GetOtherFlavorInfo(productId, flavorId, infoType, out otherInfo);
			MdfCommonNativeWrapper.Instance.ThrowOnError(errorCode);
			// Unlike the other getters here, this one uses GetToStringNonNull.
			return Validator.GetToStringNonNull(otherInfo);
        }
    }
}
