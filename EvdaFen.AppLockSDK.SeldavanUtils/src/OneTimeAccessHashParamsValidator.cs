/*
 * FluentValidation rules that GenerateHash runs before hashing. Each WithMessage replaces the
 * default message of only the rule just before it.
 */
using FluentValidation;

namespace EvdaFen.AppLockSDK.SeldavanUtils
{
    public class OneTimeAccessHashParamsValidator : AbstractValidator<OneTimeAccessHashParams>
    {
        public OneTimeAccessHashParamsValidator()
        {
            // The pattern is unanchored, so any string containing three consecutive A–Z letters
            // passes, such as "xABCy".
            RuleFor(x => x.Prefix).NotEmpty().NotNull()
                .Matches(@"[A-Z][A-Z][A-Z]")
                .WithMessage("The Prefix should have a length of 3 characters and be uppercase");
            RuleFor(x => x.JobCode).NotNull().Length(6, 20)
                .WithMessage("The JobCode should have a length between 6 and 20 characters and must start with 24");
            // Only zero is rejected, so negative ids pass.
            RuleFor(x => x.LockId).NotNull().NotEqual(0)
                .WithMessage("The LockId should not be null and should not be 0");
        }
    }
}
