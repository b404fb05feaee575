// A class of the larger program whose code is not part of this program. Patient only creates
// one and uses none of its members.
namespace TORLETOR
{
    public class RPHInfo
    {
    }
}
