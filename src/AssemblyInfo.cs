#region 这是C#程序集信息文件
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

//关于程序集信息有一般信息由下列属性集
//控制。更改这些属性值可修改程序集的信息。
[assembly: AssemblyTitle("幻蓝小夜灯")]
[assembly: AssemblyDescription("电脑护眼、定时关机、家长监管、私人记事本、多屏协作")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("幻蓝科技")]
[assembly: AssemblyProduct("幻蓝小夜灯")]
[assembly: AssemblyCopyright("Copyright ©幻蓝科技2020")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

//将 ComVisible 设置为 false 会使此程序集中的类型
//对 COM 组件不可见。如果需要从 COM 访问此程序集中的类型，
//若要访问该类型，请在此类型上将 ComVisible 属性设置为 true
[assembly: ComVisible(false)]
[assembly: NeutralResourcesLanguage("zh-Hans")]

//下面的 GUID 为此程序集的 typelib Id
//若要为从 COM 公开的一个类型开始生成 typelib，请对该类型使用 ComVisible(true)
[assembly: Guid("91fedcd3-c353-4d5d-81ba-96f8da1af385")]

//程序集的版本信息由下面四个值构成:
//
//      主版本
//      次版本
//      内部版本号
//      修订号
//
//可以指定所有这些值，方法是使用“*”作为内部版本和修订号:
[assembly: AssemblyVersion("1.0.0.0")]
#endregion
