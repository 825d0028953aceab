/*
 * Captures a System.Net.Mail AlternateView as a [Serializable] object and later rebuilds one from
 * it. The constructor copies the view's plain properties and buffers its content into a
 * MemoryStream that this object owns. It also wraps the content type and each linked resource in
 * serializable counterparts. GetAlternateView reverses this and adds the linked resources in their
 * stored order. Disposing releases the buffered stream and the wrapped linked resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Diagnostics.CodeAnalysis;

namespace RFIDCardService.Models.Email.Serialization
{
    [Serializable]
    public class SerializeableAlternateView : IDisposable
    {
        bool disposed;
        private Uri baseUri;
        private string contentId;
        private Stream contentStream;
        private SerializeableContentType contentType;
        private TransferEncoding transferEncoding;
        /// <summary>
        /// Initialised here, so a view with no linked resources leaves an empty list and
        /// GetAlternateView adds nothing.
        /// </summary>
        private IList<SerializeableLinkedResource> linkedResources = new List<SerializeableLinkedResource>();

        public SerializeableAlternateView(AlternateView alternativeView)
        {
            this.baseUri = alternativeView.BaseUri;
            this.contentId = alternativeView.ContentId;
            this.contentType = new SerializeableContentType(alternativeView.ContentType);
            this.transferEncoding = alternativeView.TransferEncoding;

            // A view without content leaves contentStream null, and Dispose then skips it; a
            // non-seekable stream throws when Position is set.
            if (alternativeView.ContentStream != null)
            {
                // The whole content is copied from its start, whatever the stream's position.
                alternativeView.ContentStream.Position = 0;
                this.contentStream = new MemoryStream();
                alternativeView.ContentStream.CopyTo(this.contentStream);
                // Rewound so that the copy is read from its start when it is handed to a new
                // AlternateView.
                this.contentStream.Position = 0;
            }

            foreach (LinkedResource linkedResource in alternativeView.LinkedResources)
            {
                this.linkedResources.Add(new SerializeableLinkedResource(linkedResource));
            }
        }


        /// <summary>
        /// The finalizer only marks the object disposed; the stream and linked resources are
        /// managed objects and are not touched from here.
        /// </summary>
        ~SerializeableAlternateView()
        {
            Dispose(false);
        }

        public AlternateView GetAlternateView()
        {
            // The held stream itself is passed, not a copy, so the returned view shares it and can
            // no longer read it once this object is disposed.
            AlternateView alternateView = new AlternateView(this.contentStream)
            {
                BaseUri = this.baseUri,
                ContentId = this.contentId,
                ContentType = this.contentType.GetContentType(),
                TransferEncoding = this.transferEncoding
            };

            foreach (SerializeableLinkedResource linkedResource in this.linkedResources)
            {
                alternateView.LinkedResources.Add(linkedResource.GetLinkedResource());
            }

            return alternateView;
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "contentStream")]
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.contentStream?.Dispose();
                    this.contentStream = null;

                    foreach (SerializeableLinkedResource linkedResource in this.linkedResources)
                    {
                        linkedResource?.Dispose();
                    }
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
