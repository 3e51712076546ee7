// Stand-in for the game server's property validation: it checks the DataAnnotations attributes.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Eco.Shared.Validation
{
    public static class PropertyValidation
    {
        /// <summary>
        /// False, with the message in error, when value fails a ValidationAttribute of the property.
        /// </summary>
        public static bool ValidateProperty(object value, PropertyDescriptor property, out string error)
        {
            var failed = property.Attributes.OfType<ValidationAttribute>().FirstOrDefault(a => !a.IsValid(value));
            error = failed?.FormatErrorMessage(property.DisplayName);
            return failed == null;
        }
    }
}
