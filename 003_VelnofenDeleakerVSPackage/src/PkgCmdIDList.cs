/*
 * Numeric command identifiers for the package's menu commands, kept as constants so every place
 * that registers or handles a command uses the same value.
 */
namespace Velnofen.DeleakerVSPackage
{
    static class PkgCmdIDList
    {
        public const uint cmdidDeleaker = 0x100;
        public const uint cmdidDeleakerObjects = 0x101;
        public const uint cmdidDeleakerOptions = 0x103;
        public const uint cmdidDeleakerBuy = 0x104;
        public const uint cmdidDeleakerHomePage = 0x105;

        public const uint cmdidDeleakerEnable = 0x0106;
        public const uint cmdidDeleakerDisable = 0x0107;
    }
}
