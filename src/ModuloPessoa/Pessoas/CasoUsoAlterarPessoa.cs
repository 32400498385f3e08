/*
 * Applies a full person edit by sending four commands over the bus in this order: name, language,
 * access level, then company. It returns all of their events concatenated in that same order.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoAlterarPessoa : CommandHandler<AlterarPessoa>
    {
        private readonly Bus bus;

        public CasoUsoAlterarPessoa(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarPessoa request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            // Each send is awaited before the next starts. A returned event, such as a not-found,
            // does not stop the later sends. An exception does stop them and discards the events
            // gathered so far.
            eventos.AddRange(await bus.Send(new AlterarNomePessoa(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarIdiomaPessoa(request.Identidade, request.Idioma), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarNivelAcessoPessoa(request.Identidade, request.NivelAcesso), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new ReassociarEmpresaPessoa(request.Identidade, request.NovaEmpresa), cancellationToken).NoSync());

            return eventos;
        }
    }
}
