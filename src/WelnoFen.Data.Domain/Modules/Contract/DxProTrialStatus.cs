/*
 * Positional record of a trial's contract id, start, end and status, all nullable.
 */
using System;


namespace WelnoFen.Data.Domain.Modules.Contract;

public sealed record DxProTrialStatus(string? ContractId, DateTime? StartedAt, DateTime? EndsAt, DeviceStatus? Status);
