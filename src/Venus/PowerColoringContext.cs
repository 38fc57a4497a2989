/*
 * Power context holding a single color, which starts as Rainbow.
 */
using NORLAFEN.RunnerCore.Powers;

namespace NORLAFEN.Venus
{
    public class PowerColoringContext : IPowerContext
    {
        public ColorType AssignedColor = ColorType.Rainbow;
    }
}
