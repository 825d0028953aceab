/*
 * Holds a System.Net.Mime.ContentType as plain serializable fields and rebuilds a new ContentType
 * from them, including its parameters.
 */
using System;
using System.Net.Mime;

namespace RFIDCardService.Models.Email.Serialization
{
    [Serializable]
    internal class SerializeableContentType
    {
        private string boundary;
        private string charSet;
        private string mediaType;
        private string name;
        private SerializeableCollection parameters;

        public SerializeableContentType(ContentType contentType)
        {
            boundary = contentType.Boundary;
            charSet = contentType.CharSet;
            mediaType = contentType.MediaType;
            name = contentType.Name;
            parameters = new SerializeableCollection(contentType.Parameters);
        }

        /// <summary>
        /// Unlike the content disposition wrapper, this builds a fresh instance instead of writing
        /// onto an existing one.
        /// </summary>
        public ContentType GetContentType()
        {
            var contentType = new ContentType
            {
                Boundary = boundary,
                CharSet = charSet,
                MediaType = mediaType,
                Name = name
            };

            // Runs after the initializer, so captured parameters overwrite any same-named entries
            // already present.
            parameters.CopyTo(contentType.Parameters);
            return contentType;
        }
    }
}
