/*
 * Two orderings for grouping access points: encryption first or channel first.
 */
namespace JalveNia.Scanning
{
    public enum ApOrganization
    {
        EncryptionThenChannel = 0,
        ChannelThenEncryption = 1,
    }
}
