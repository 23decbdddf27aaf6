/*
 * Defines the operations for loading a field company's configuration, by company id or by
 * field-person id, and for saving one.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.Configuration
{
    public interface IFieldCompanyConfigService
    {
        Task<FieldCompanyConfiguration> Load(int fieldCompanyId, bool refresh = false);
        Task<FieldCompanyConfiguration> LoadByFieldPersonId(int fieldPersonId);

        void Save(FieldCompanyConfiguration fieldCompanyConfig);
    }
}
