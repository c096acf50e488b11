/*
 * Contract for sending one SendGrid message, documented to fail with InvalidOperationException.
 */
using InsightsPortal.Email.Models;
using System;
using System.Threading.Tasks;

namespace InsightsPortal.Email.Services
{
    public interface ISendGridEmailService
    {
        /// <exception cref="System.InvalidOperationException"></exception>
        Task SendEmailAsync(SendGridEmail sendGridEmail);
    }
}
