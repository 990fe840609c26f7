// The app's resource library namespace, imported by several elements. Its Resource class is
// generated into the field app (005) by the resources build step; nothing in 004 uses it.
namespace TerraFlex.Resources
{
}
