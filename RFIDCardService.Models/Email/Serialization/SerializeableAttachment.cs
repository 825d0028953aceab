/*
 * Captures a System.Net.Mail Attachment as a [Serializable] object and turns it back into one. The
 * constructor copies the name, content id and encodings, and wraps the content type and
 * disposition. It also buffers the content into a MemoryStream that this object owns.
 * GetAttachment builds a new Attachment over that stream and copies the stored disposition onto
 * it. Dispose releases the buffered stream.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace RFIDCardService.Models.Email.Serialization
{
    [Serializable]
    public class SerializeableAttachment : IDisposable
    {
        bool disposed;
        private string contentId;
        private SerializeableContentDisposition contentDisposition;
        private SerializeableContentType contentType;
        private Stream contentStream;
        private TransferEncoding transferEncoding;
        private string name;
        private Encoding nameEncoding;
        
        public SerializeableAttachment(Attachment attachment)
        {
            this.contentId = attachment.ContentId;
            this.contentDisposition = new SerializeableContentDisposition(attachment.ContentDisposition);
            this.contentType = new SerializeableContentType(attachment.ContentType);
            this.name = attachment.Name;
            this.transferEncoding = attachment.TransferEncoding;
            this.nameEncoding = attachment.NameEncoding;

            // An attachment with no content stream leaves contentStream null; a non-seekable
            // stream throws when Position is set.
            if (attachment.ContentStream != null)
            {
                // The whole content is copied from its start, whatever the stream's position.
                attachment.ContentStream.Position = 0;
                this.contentStream = new MemoryStream();
                attachment.ContentStream.CopyTo(this.contentStream);
                this.contentStream.Position = 0;
            }
        }

        ~SerializeableAttachment()
        {
            Dispose(false);
        }

        public Attachment GetAttachment()
        {
            // The owned stream is handed over directly, so the returned attachment reads from the
            // same buffer and becomes unusable after this object is disposed.
            Attachment attachment = new Attachment(this.contentStream, this.name)
            {
                ContentId = this.contentId,
                ContentType = this.contentType.GetContentType(),
                Name = this.name,
                TransferEncoding = this.transferEncoding,
                NameEncoding = this.nameEncoding,
            };

            // Attachment.ContentDisposition has no setter, so the stored values are copied into
            // the instance the attachment already holds.
            this.contentDisposition.CopyTo(attachment.ContentDisposition);

            return attachment;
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
