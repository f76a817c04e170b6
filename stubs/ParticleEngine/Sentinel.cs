// Stand-in for the hardware protection key, which is not here: every check refuses.
namespace VSDSupport
{
    public class Sentinel
    {
        public unsafe bool Init(void* hwnd, int mode, bool flag)
        {
            return false;
        }

        public unsafe bool Check(void* hwnd)
        {
            return false;
        }
    }
}
