/*
 * Holds a configuration password and a general password, each an unsigned 16-bit number.
 */
using NullGuard;

namespace RFIDCardService.Models
{
    public struct Passwords
    {
        public ushort ConfigurationPassword { get; set; }
        public ushort GeneralPassword { get; set; }
    }
}
