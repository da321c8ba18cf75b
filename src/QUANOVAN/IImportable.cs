namespace QUANOVAN
{
    /// <summary>
    /// An object built by an ObjectMapping that is told when its build, children included, is
    /// done; rows use it to attach themselves to the object their mapping's parent built.
    /// </summary>
    public interface IImportable
    {
        void AfterImport(ObjectMapping mapping, ImportType importType);
    }

    /// <summary>
    /// Same hook as IImportable, taken by the utility rows of a quote sheet.
    /// </summary>
    public interface IImportable2
    {
        void AfterImport(ObjectMapping mapping, ImportType importType);
    }

    /// <summary>
    /// Told right after an instance has been made and its fields set, before its children are
    /// built.
    /// </summary>
    public interface IBuildHook
    {
        void OnBuild(ObjectMapping mapping, ImportType importType);
    }

    /// <summary>
    /// An object that takes the results an import hands up to it.
    /// </summary>
    public interface IImportTarget
    {
        void AddImport(object item, string summary);
    }
}
