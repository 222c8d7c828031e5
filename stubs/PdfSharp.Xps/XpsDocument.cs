// Stand-in for PdfSharp.Xps (not served): an XPS document opened from a stream, read as the Open
// Packaging Conventions package it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

namespace PdfSharp.Xps.XpsModel
{
    public sealed class XpsDocument : IDisposable
    {
        private const string FixedRepresentation = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
        private static readonly XNamespace Xps = "http://schemas.microsoft.com/xps/2005/06";

        private readonly Package _Package;

        private XpsDocument(Package package)
        {
            _Package = package;
        }

        public static XpsDocument Open(Stream stream)
        {
            return new XpsDocument(Package.Open(stream, FileMode.Open, FileAccess.Read));
        }

        /// <summary>
        /// The pages (FixedPage elements) of the document at this place in the sequence.
        /// </summary>
        internal IEnumerable<XElement> GetPages(int documentIndex)
        {
            var sequenceUri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), _Package.GetRelationshipsByType(FixedRepresentation).Single().TargetUri);
            var sequence = Load(sequenceUri);
            var documentUri = Resolve(sequenceUri, sequence.Elements(Xps + "DocumentReference").ElementAt(documentIndex));
            var document = Load(documentUri);
            return document.Elements(Xps + "PageContent").Select(p => Load(Resolve(documentUri, p))).ToList();
        }

        private static Uri Resolve(Uri baseUri, XElement reference)
        {
            return PackUriHelper.ResolvePartUri(baseUri, new Uri((string)reference.Attribute("Source"), UriKind.Relative));
        }

        private XElement Load(Uri partUri)
        {
            using (var stream = _Package.GetPart(partUri).GetStream(FileMode.Open, FileAccess.Read))
                return XElement.Load(stream);
        }

        public void Dispose()
        {
            _Package.Close();
        }
    }
}
