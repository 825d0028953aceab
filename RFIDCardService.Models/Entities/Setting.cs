/*
 * Stores one tenant-scoped key/value setting as two nvarchar strings, each limited to 30
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RFIDCardService.Models.Entities
{
    public class Setting : TenantEntity
    {
        [StringLength(30)]
        [Column(TypeName = "nvarchar")]
        public string SettingKey { get; set; }

        [StringLength(30)]
        [Column(TypeName = "nvarchar")]
        public string Value { get; set; }
    }
}
