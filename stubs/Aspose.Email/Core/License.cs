// Stand-in for Aspose.Email's License (the paid library is not used): nothing needs a licence, so SetLicense accepts whatever stream the program hands it and keeps nothing.
using System.IO;

namespace Aspose.Email
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            // The replacement needs no key: any content is accepted.
        }
    }
}
