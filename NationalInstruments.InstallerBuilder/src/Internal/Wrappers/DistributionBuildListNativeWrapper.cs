using System.Linq;
using NationalInstruments.Mdf;

namespace NationalInstruments.InstallerBuilder.Internal.Wrappers
{
    /// <summary>
    /// Partial class that handles storing things to a build list that is maintained between the InstallerBuilder and MDF unmanaged code
    /// </summary>
    class DistributionBuildListNativeWrapper
    {
        #region Static Members
        /// <summary>
        /// Single shared instance; the protected constructor and virtual members let only
        /// subclasses replace it.
        /// </summary>
        private static readonly DistributionBuildListNativeWrapper _instance = new DistributionBuildListNativeWrapper();
        /// <summary>
        /// The static property instance for the distribution build list native wrapper
        /// </summary>
        public static DistributionBuildListNativeWrapper Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Prevent external object creation
        /// </summary>
        protected DistributionBuildListNativeWrapper()
        {
        }
        #endregion

        /// <summary>
        /// Opens the distribution build list.
        ///  </summary>
        public virtual void Open()
        {
            int retVal = MdfFunctions.MDFDistBuildList_Open();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Closes this distribution.
        /// </summary>
        public virtual void Close()
        {
            int retVal = MdfFunctions.MDFDistBuildList_Close();
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Adds a flavor ID to the current distribution build.
        /// </summary>
        /// <param name="productId">ProductId.</param>
        /// <param name="flavorId">FlavorId.</param>
        public virtual void AddProduct(string productId, string flavorId)
        {
            // Each call adds one product and flavor pair to the list.
            int retVal = MdfFunctions.MDFDistBuildList_AddProduct(productId, flavorId);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }

        /// <summary>
        /// Cuts the specified soft dependency's from the DistributionBuildList.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <param name="dependencyKey">The dependency key.</param>
        /// <returns></returns>
        public virtual bool CutSoftDependency(string productId, string dependencyKey)
        {
            int isCut = 0;
            // Status and result come back separately: retVal goes to ThrowOnError, and isCut
            // reports whether the cut happened.
            int retVal = MdfFunctions.MDFDistBuildList_CutSoftDependency(productId, dependencyKey, out isCut);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
            // Only exactly 1 counts as cut; 0 or any other value returns false.
            if(isCut != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Sets a property value for a given flavorId.
        /// </summary>
        /// <param name="productId">ProductId.</param>
        /// <param name="propertyName">Property to set.</param>
        /// <param name="propertyValue">Value to set.</param>
        public virtual void SetProperty(string productId, string propertyName, string propertyValue)
        {
            // The property is stored under the product ID.
            int retVal = MdfFunctions.MDFDistBuildList_SetProperty(productId, propertyName, propertyValue);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }
         
        /// <summary>
        /// Sets the state of a feature on a product. 
        /// </summary>
        /// <param name="productId">ProductId.</param>
        /// <param name="featureName">Feature name.</param>
        /// <param name="featureState">Feature State.</param>
        public virtual void SetFeatureState(string productId, string featureName, FeatureInstallState featureState)
        {
            // The feature state is sent as its integer value.
            int retVal = MdfFunctions.MDFDistBuildList_SetFeatureState(productId, featureName, (int)featureState);
            MdfCommonNativeWrapper.Instance.ThrowOnError(retVal);
        }    
    }
}
