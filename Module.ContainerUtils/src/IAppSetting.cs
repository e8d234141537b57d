namespace Module.ContainerUtils
{
    /// <summary>
    /// 应用程序配置接口
    /// </summary>
    public interface IAppSetting
    {
        /// <summary>
        /// 获取当前节点对应类型值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        T Get<T>(string key);
        /// <summary>
        /// 获取指定节点的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        T Get<T>(string section, string key);
        /// <summary>
        /// 获取节点的值，不存在返回指定默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        T Get<T>(string key, T defaultValue);
        /// <summary>
        /// 获取节点下指定节点的值，不存在返回指定默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        T Get<T>(string section, string key, T defaultValue);

        /// <summary>
        /// 获取配置节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="section"></param>
        /// <returns></returns>
        T GetSection<T>(string section) where T : class;
    }
}
