// Stand-in for the host front's plug-in API: the order, with only the members that the plug-in
// calls.
using System;

namespace Resto.Front.Api.Data.Orders
{
    public class Order
    {
        public Guid Id { get; set; }
        public decimal ResultSum { get; set; }
    }
}
