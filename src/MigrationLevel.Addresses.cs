using System;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        public void ExtractEmailAddress() { throw new NotImplementedException(); }
    }
}
