// Stand-in for java.lang.Exception and NullPointerException: Java-side errors surface as these exceptions.
namespace Java.Lang
{
    public class Exception : System.Exception
    {
    }

    public class NullPointerException : Exception
    {
    }
}
