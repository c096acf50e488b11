/*
 * Declares an assembler that combines a template file path, template text and JSON data into one
 * string.
 */
namespace InsightsPortal.Email.Helpers
{
    using Newtonsoft.Json.Linq;

    public interface IEmailContentAssembler
    {
        string Assemble(string templateFilePath, string templateContent, JObject dynamicTemplateData);
    }
}
