// Stand-in for the Autodesk Revit API (RevitAPI.dll): Document.Create, which places family
// instances and reference planes.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document) => _document = document;

        /// <summary>
        /// Places a level-based instance at location.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, location, level, level.Id);

        /// <summary>
        /// Places an instance on the face or plane that reference points at.
        /// </summary>
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            Place(symbol, location, _document.GetElement(reference.ElementId), ElementId.InvalidElementId);

        /// <summary>
        /// The plane holds the line bubbleEnd to freeEnd and the direction cutVec.
        /// </summary>
        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView)
        {
            _document.EnsureModifiable();
            return new ReferencePlane(_document, bubbleEnd, freeEnd);
        }

        private FamilyInstance Place(FamilySymbol symbol, XYZ location, Element host, ElementId levelId)
        {
            _document.EnsureModifiable();
            if (!symbol.IsActive)
                throw new ArgumentException("The symbol is not active.", nameof(symbol));
            return new FamilyInstance(symbol, location, host, levelId);
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural = 0
    }
}
