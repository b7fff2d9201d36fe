/*
 * Three equality comparers let typed dataset rows be matched by one key column instead of by
 * object reference, so hash-based collections and set operations such as Distinct can treat rows
 * sharing that key as duplicates. Each comparer hashes the same column it compares, which keeps
 * rows it calls equal in the same hash bucket.
 */
using System.Collections.Generic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// Compare 2 viewbygroup for equality
    /// </summary>
    public class ViewGroupComparer : IEqualityComparer<SCProductColorListViewerDS.ViewByGroupRow>
    {
        #region IEqualityComparer<ViewByGroupRow> Members

        public bool Equals(SCProductColorListViewerDS.ViewByGroupRow source, SCProductColorListViewerDS.ViewByGroupRow dest)
        {
            // Only GroupID decides equality, so two rows that differ in every other column still
            // count as the same group; a null row throws NullReferenceException.
            return (source.GroupID == dest.GroupID);
        }

        public int GetHashCode(SCProductColorListViewerDS.ViewByGroupRow obj)
        {
            // Hashing GroupID matches Equals, so equal rows always produce equal hash codes.
            return obj.GroupID.GetHashCode();
        }

        #endregion       
    }

    /// <summary>
    /// Compare 2 viewbystyle for equality
    /// </summary>
    public class ViewStyleComparer : IEqualityComparer<SCProductColorListViewerDS.ViewByStyleRow>
    {
        #region IEqualityComparer<ViewByStyleRow> Members

        public bool Equals(SCProductColorListViewerDS.ViewByStyleRow x, SCProductColorListViewerDS.ViewByStyleRow y)
        {
            // StyleID alone decides equality; all other columns are ignored.
            return (x.StyleID == y.StyleID);
        }

        public int GetHashCode(SCProductColorListViewerDS.ViewByStyleRow obj)
        {
            return obj.StyleID.GetHashCode();
        }

        #endregion
    }

    public class PackageComparer : IEqualityComparer<SCProductColorListViewerDS.PackagePriceRow>
    {
        #region IEqualityComparer<PackagePriceRow> Members

        public bool Equals(SCProductColorListViewerDS.PackagePriceRow x, SCProductColorListViewerDS.PackagePriceRow y)
        {
            // Rows sharing a PriceID count as one package price, whatever their other values.
            return (x.PriceID == y.PriceID);
        }

        public int GetHashCode(SCProductColorListViewerDS.PackagePriceRow obj)
        {
            return obj.PriceID.GetHashCode();
        }

        #endregion
    }
}
