/*
 * Gets a Response from the base parser and then fills its Result. For any T except string, the
 * JSON text is deserialized into T; for string, the raw text is stored as it is.
 */
using AccessMonitorDataManager.Infrastructure.Core.RequestSender;
using Newtonsoft.Json;
using System;

namespace AccessMonitorDataManager.Infrastructure.Core.RequestSender
{
    public class JsonParser<T> : Parser<T>
    {
        public override Response<T> Parse(string data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var baseAnswer = base.Parse(data);

            if (typeof(T) != typeof(string))
            {
                baseAnswer.Result = JsonConvert.DeserializeObject<T>(data);
            }
            else
            {
                // Converting a string to string gives back the same text, so Result is the input
                // itself.
                baseAnswer.Result = (T)Convert.ChangeType(data, typeof(T));
            }

            return baseAnswer ?? throw new InvalidOperationException(nameof(baseAnswer));
        }
    }
}
