using System;
using System.Collections.Generic;

namespace Jalsano.WebLicense
{
    /// <summary>
    /// The licence of this installation: the access controls granted for each financial year and the
    /// financial years granted. A new licence grants nothing: every access control and every year reads false.
    /// </summary>
    [Serializable]
    public class License
    {
        private readonly LicenseFeatures features = new LicenseFeatures();
        private readonly LicenseFinYears finYears = new LicenseFinYears();

        /// <summary>
        /// The feature set of each financial year.
        /// </summary>
        public LicenseFeatures Features
        {
            get { return features; }
        }

        /// <summary>
        /// Whether each financial year is granted.
        /// </summary>
        public LicenseFinYears FinYears
        {
            get { return finYears; }
        }
    }

    /// <summary>
    /// The feature sets of a licence by financial year. A year not yet seen gets a set that grants nothing.
    /// </summary>
    [Serializable]
    public class LicenseFeatures
    {
        private readonly Dictionary<FinYear, LicenseFeatureSet> sets = new Dictionary<FinYear, LicenseFeatureSet>();

        /// <summary>
        /// The feature set of the given financial year.
        /// </summary>
        public LicenseFeatureSet this[FinYear finYear]
        {
            get
            {
                LicenseFeatureSet set;
                if (!sets.TryGetValue(finYear, out set))
                {
                    set = new LicenseFeatureSet();
                    sets[finYear] = set;
                }
                return set;
            }
            set { sets[finYear] = value; }
        }
    }

    /// <summary>
    /// The access controls granted for one financial year.
    /// </summary>
    [Serializable]
    public class LicenseFeatureSet
    {
        private readonly Dictionary<Access, bool> accessControls = new Dictionary<Access, bool>();

        /// <summary>
        /// Creates a set in which every access control is withheld.
        /// </summary>
        public LicenseFeatureSet()
        {
            foreach (Access access in Enum.GetValues(typeof(Access)))
            {
                accessControls[access] = false;
            }
        }

        /// <summary>
        /// Whether each access control is granted; holds every Access value.
        /// </summary>
        public Dictionary<Access, bool> AccessControls
        {
            get { return accessControls; }
        }
    }

    /// <summary>
    /// The financial years a licence grants. A year not set reads false.
    /// </summary>
    [Serializable]
    public class LicenseFinYears
    {
        private readonly Dictionary<FinYear, bool> years = new Dictionary<FinYear, bool>();

        /// <summary>
        /// Whether the given financial year is granted.
        /// </summary>
        public bool this[FinYear finYear]
        {
            get
            {
                bool granted;
                return years.TryGetValue(finYear, out granted) && granted;
            }
            set { years[finYear] = value; }
        }
    }
}
