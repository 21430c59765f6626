/*
 * Shared date string that chat adapters set when drawing a "Today" header.
 */
namespace App4.ModelAdapter
{
    public static class ChatFlag
    {

        public static string tday_flag = "";
    }
}
