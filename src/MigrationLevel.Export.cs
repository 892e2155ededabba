using System;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        public void ExportMessages() { throw new NotImplementedException(); }
    }
}
