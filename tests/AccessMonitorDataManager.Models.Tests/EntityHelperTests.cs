/*
 * Checks small computed entity members: the display strings, the tenant key shared through
 * TenantEntity, and how Event joins its date and time. It also covers DisposableStopwatch
 * reporting only once, the tenant guard on HMACAuthenticationResult, and the key-based and
 * reference-based comparers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RFIDCardService.Models;
using RFIDCardService.Models.Comparers;
using RFIDCardService.Models.Entities;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class EntityHelperTests
    {
        [Fact]
        public void DisplayHelpersFormatAsDocumented()
        {
            // 42 is padded to ten digits, which gives eight leading zeros.
            Assert.Equal("0000000042", new RFIDCard { CardNumber = 42 }.CardNumberD10);
            Assert.Equal("Ann Lee", new Employee { FirstName = "Ann", LastName = "Lee" }.FullName);
            // The first and second groups of four characters of the ten-character key are joined
            // by " - ", and the last two are dropped. A key that was never set gives an empty
            // string.
            Assert.Equal("ABCD - EFGH", new ApiClient { SecureKey = "ABCDEFGHIJ" }.SplitedSecureKey);
            Assert.Equal(string.Empty, new ApiClient().SplitedSecureKey);
        }

        [Fact]
        public void SettingKeepsItsTenantInTheTenantEntityKey()
        {
            var setting = new Setting();

            // The value is written through TenantEntity's own property by reflection, and
            // Setting.TenantId must read it back.
            typeof(TenantEntity).GetProperty(nameof(TenantEntity.TenantId)).SetValue(setting, (short)3);

            Assert.Equal(3, setting.TenantId);
        }

        [Fact]
        public void EventDateTimeJoinsDateAndWholeSecondsAsUtc()
        {
            var item = new Event
            {
                EventDate = new DateTime(2021, 3, 4, 15, 0, 0, DateTimeKind.Local),
                EventTime = new TimeSpan(1, 13, 5, 9, 750)
            };

            // The 15:00 time part of EventDate is discarded. Of the TimeSpan 1 day 13:05:09.750,
            // only the hours, minutes and whole seconds are kept, giving 13:05:09.
            Assert.Equal(new DateTime(2021, 3, 4, 13, 5, 9), item.EventDateTime);
            Assert.Equal(DateTimeKind.Utc, item.EventDateTime.Kind);
        }

        [Fact]
        public void StopwatchReportsOnceOnDispose()
        {
            var messages = new List<string>();
            var stopwatch = new DisposableStopwatch(messages.Add, "Save");

            using (stopwatch)
            {
            }
            // A second Dispose after the using block must not add a second message.
            stopwatch.Dispose();

            Assert.Matches(@"^ActionName: Save \| Took: \d+ms$", Assert.Single(messages));
        }

        [Fact]
        public void HmacResultRejectsTenantZero()
        {
            Assert.Equal(5, new HMACAuthenticationResult(true, 5).TenantId);
            // A tenant id of zero is refused at construction.
            Assert.Throws<ArgumentOutOfRangeException>(() => new HMACAuthenticationResult(true, 0));
        }

        [Fact]
        public void ComparersMatchByKeyOrByReference()
        {
            var employees = new[] { "Lee", "Lee", null, null }.Select(n => new Employee { LastName = n });
            var card = new RFIDCard { CardNumber = 1 };
            var cardComparer = new RFIDCardEqualityComparer();

            // Null keys never match, so both employees without a last name stay.
            Assert.Equal(3, employees.Distinct(new GenericComparer<Employee>(e => e.LastName)).Count());
            Assert.True(cardComparer.Equals(card, card));
            Assert.False(cardComparer.Equals(card, new RFIDCard { CardNumber = 1 }));
        }
    }
}
