using System;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        bool funToValidateLicense(string rootId, string name) { throw new NotImplementedException(); }
        bool funToValidateLicenseFree(string rootId, string name) { throw new NotImplementedException(); }
    }
}
