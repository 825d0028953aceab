/*
 * Checks that the serializable wrappers survive a BinaryFormatter round trip and rebuild
 * equivalent System.Net.Mail objects. The wrappers cover Attachment, AlternateView with its
 * LinkedResources, and MailAddress. The content, content type, content id and inline disposition
 * must come back unchanged. A second wrapper made from the same source after the first must still
 * get the full content. The stream-holding wrappers are disposable and are closed with using
 * blocks.
 */
using System.IO;
using System.Net.Mail;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using RFIDCardService.Models.Email.Serialization;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class MailSerializationTests
    {
        [Fact]
        public void AttachmentIsRebuiltAfterBinarySerialization()
        {
            var content = Encoding.UTF8.GetBytes("report body");
            SerializeableAttachment copy;
            using (var attachment = new Attachment(new MemoryStream(content), "report.txt", "text/plain"))
            {
                attachment.ContentId = "part1";
                attachment.ContentDisposition.Inline = true;
                using (var original = new SerializeableAttachment(attachment))
                {
                    // The copy outlives both the original wrapper and the source attachment, so it
                    // must carry its own content.
                    copy = RoundTrip(original);
                }

                // The first copy has read the attachment's stream to its end.
                using (var again = new SerializeableAttachment(attachment))
                {
                    Assert.Equal(content, ReadAll(again.GetAttachment().ContentStream));
                }
            }

            using (copy)
            {
                // The attachment is rebuilt from the deserialized copy alone, after its source has
                // been disposed.
                var rebuilt = copy.GetAttachment();

                Assert.Equal("report.txt", rebuilt.Name);
                Assert.Equal("text/plain", rebuilt.ContentType.MediaType);
                Assert.Equal("part1", rebuilt.ContentId);
                Assert.True(rebuilt.ContentDisposition.Inline);
                // The rebuilt disposition keeps the inline flag but has no date or size parameter.
                Assert.DoesNotContain("date", rebuilt.ContentDisposition.ToString());
                Assert.DoesNotContain("size", rebuilt.ContentDisposition.ToString());
                Assert.Equal(content, ReadAll(rebuilt.ContentStream));
            }
        }

        [Fact]
        public void AlternateViewWithLinkedResourceAndAddressAreRebuilt()
        {
            var html = Encoding.UTF8.GetBytes("<img src=\"cid:logo\">");
            var logo = new byte[] { 1, 2, 3 };
            SerializeableAlternateView copy;
            using (var view = new AlternateView(new MemoryStream(html), "text/html") { ContentId = "body" })
            {
                // The HTML body refers to this resource through its content id, logo.
                view.LinkedResources.Add(new LinkedResource(new MemoryStream(logo), "image/png") { ContentId = "logo" });
                using (var original = new SerializeableAlternateView(view))
                {
                    copy = RoundTrip(original);
                }

                // The first copy has read the view's and the resource's streams to their ends.
                using (var again = new SerializeableAlternateView(view))
                {
                    var rebuiltAgain = again.GetAlternateView();
                    Assert.Equal(html, ReadAll(rebuiltAgain.ContentStream));
                    Assert.Equal(logo, ReadAll(rebuiltAgain.LinkedResources[0].ContentStream));
                }
            }

            var address = RoundTrip(new SerializeableMailAddress(new MailAddress("ann@example.com", "Ann Lee"))).GetMailAddress();

            using (copy)
            {
                var rebuilt = copy.GetAlternateView();
                var resource = Assert.Single(rebuilt.LinkedResources);

                Assert.Equal("body", rebuilt.ContentId);
                Assert.Equal("text/html", rebuilt.ContentType.MediaType);
                Assert.Equal(html, ReadAll(rebuilt.ContentStream));
                Assert.Equal("logo", resource.ContentId);
                Assert.Equal("image/png", resource.ContentType.MediaType);
                Assert.Equal(logo, ReadAll(resource.ContentStream));
            }

            Assert.Equal("ann@example.com", address.Address);
            Assert.Equal("Ann Lee", address.DisplayName);
        }

        /// <summary>
        /// Serializes into memory, rewinds to position zero and deserializes, which gives a
        /// separate object graph of the same type.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Copies from the stream's current position to its end, so a stream that was already read
        /// gives fewer bytes.
        /// </summary>
        private static byte[] ReadAll(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
