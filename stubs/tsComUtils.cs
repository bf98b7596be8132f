// Stand-in for the host's COM utilities: a collection of strings.
using System.Collections.Generic;

namespace tsComUtils
{
    public class StringCollection : List<string>
    {
    }
}
