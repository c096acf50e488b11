/*
 * The JSON error body the exception middleware writes. System.Text.Json's defaults keep the
 * PascalCase property names StatusCode and Message.
 */
using System.Text.Json;

namespace PermissionService.Exceptions
{
    #region snippet_ErrorDetails
    public class ErrorDetails
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }
    }
    #endregion
}
