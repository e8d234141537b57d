/*
 * Order states with explicit numeric values 0 through 3, independent of declaration order.
 */
namespace Service.ReportsDataReplicator.Contracts
{
    public enum OrderStatus
    {
        Open = 0x00000000,
        CheckedOut = 0x00000001,
        Closed = 0x00000002,
        Aborted = 0x00000003,
    }
}
