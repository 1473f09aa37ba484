/*
 * Abstract base for version-specific upgrade helpers. It holds a starting step number, a product
 * version and a feature-set mask given at construction. Closing the file, running checks, building
 * the step list and disposal are left to derived classes.
 */
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    using System;
    using System.Collections.Generic;

    using VALNEVIK.Huxley.API.Upgrader;

    internal abstract class UpgradeVersionHelper : IDisposable
    {
        /// <summary>
        /// Derived classes may change this; the other two properties are fixed once the constructor
        /// runs.
        /// </summary>
        protected int StepNumber { get; set; }

        protected Version ProductVersion { get; private set; }

        protected int FeatureSetMask { get; private set; }

        protected UpgradeVersionHelper(int firstStepNumber, Version productVersion, int featureSetMask)
        {
            this.StepNumber = firstStepNumber;
            this.ProductVersion = productVersion;
            this.FeatureSetMask = featureSetMask;
        }

        public abstract void ClosePrmFile();

        public abstract void RunCheck(IRepositoryDetails destinationRepository);

        public abstract IEnumerable<UpgradeStep> CreateStepList(IRepositoryDetails repositoryDetails, bool overwriteExistingDb);

        public abstract void Dispose();
    }
}
