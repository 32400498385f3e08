/*
 * Counts how many motorista rows name a person, the one reference count for the pessoa module.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias : QueryHandler<ObterSomaReferenciasPessoa, SomaReferenciasPessoa>
    {
        /// <summary>
        /// A single subquery on motorista.pessoa, giving zero when no motorista row holds the
        /// identity.
        /// </summary>
        public async Task<SomaReferenciasPessoa> Handle(ObterSomaReferenciasPessoa request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "motorista.pessoa").NoSync());
    }
}
