using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.ObjectPersistence;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Keeps one instance of T per signed-in user: in memory while the service lives, and in the
    /// object repository across sessions. A stored instance is reused only when the subclass finds
    /// it valid; otherwise, and after Clear, a new one comes from NewInstance.
    /// </summary>
    public abstract class InstanceServiceBase<T> : IInstanceService<T> where T : class
    {
        static string ClassName => "[InstanceServiceBase]";

        private readonly IObjectRepository<T> _objectRepository;
        private readonly IVersionAndDateStampValidator _validator;
        private readonly IFilePathGenerator _filePathGenerator;
        private readonly IVersionCheckingStrategyProvider _versionCheckingStrategyProvider;

        private string _instanceKey;
        private T _instance;

        protected IApplicationController ApplicationController { get; }

        protected InstanceServiceBase(
            IObjectRepository<T> objectRepository,
            IVersionAndDateStampValidator validator,
            IFilePathGenerator filePathGenerator,
            IApplicationController applicationController,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider)
        {
            _objectRepository = objectRepository;
            _validator = validator;
            _filePathGenerator = filePathGenerator;
            ApplicationController = applicationController;
            _versionCheckingStrategyProvider = versionCheckingStrategyProvider;
        }

        /// <summary>
        /// A fresh instance for the current user, used when nothing valid is stored.
        /// </summary>
        protected abstract T NewInstance();

        /// <summary>
        /// Decides whether a stored instance may be reused. The status comes from the validator
        /// under the unlimited-time strategy, so only the app version is checked, not the age.
        /// </summary>
        protected abstract bool LongLivedObjectIsValid(T instance, ObjectVersionStatus status);

        /// <summary>
        /// The repository key: the subclass name and the signed-in user's field person id.
        /// </summary>
        private string Key => _filePathGenerator.Generate(
            $"{GetType().Name}_{ApplicationController.UserInfo?.FieldPersonId.AsInt(0) ?? 0}");

        public T GetInstance()
        {
            var key = Key;
            if (_instance != null && _instanceKey == key)
            {
                return _instance;
            }

            var stored = _objectRepository.Load(key);
            var instance = stored?.UnderlyingObject;
            if (instance == null ||
                !LongLivedObjectIsValid(instance, _validator.Validate(stored, _versionCheckingStrategyProvider.UnlimitedTime())))
            {
                instance = NewInstance();
            }

            _instanceKey = key;
            _instance = instance;
            return _instance;
        }

        public void Clear()
        {
            var key = Key;
            _objectRepository.Delete(key);
            _instance = null;
            _instanceKey = null;
        }

        public Task<bool> Save(T instance)
        {
            var methodId = ClassName + ".[Save]";

            try
            {
                var key = Key;
                _objectRepository.Save(instance, key);
                _instanceKey = key;
                _instance = instance;
                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                App.Logger.LogError($"{methodId} Saving {typeof(T).Name} failed: {e.Message}");
                return Task.FromResult(false);
            }
        }
    }
}
