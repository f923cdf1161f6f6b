// Stand-in for Il2CppInterop: Plugin imports this namespace and calls nothing in it.
namespace Il2CppInterop.Runtime.Injection;

public static class ClassInjector { }
