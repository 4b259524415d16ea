// Stand-in for Prime31's P31RestKit.dll: only its namespaces, which the code imports without using a member.
namespace P31RestKit { }
namespace P31RestKit.MiniJSON { }
