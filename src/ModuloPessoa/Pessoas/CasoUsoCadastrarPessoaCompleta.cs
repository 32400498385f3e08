/*
 * Registers a person and optionally sets their language by sending two commands through the bus in
 * sequence, gathering the events from both into one list. The language command is sent only when
 * registration produced PessoaCadastrada, and it uses the identity carried by that event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoCadastrarPessoaCompleta : CommandHandler<CadastrarPessoaCompleta>
    {
        private readonly Bus bus;

        public CasoUsoCadastrarPessoaCompleta(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarPessoaCompleta request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            eventos.AddRange(await bus.Send(
                new CadastrarPessoa(
                    request.Nome,
                    request.IdentidadeEmpresa,
                    request.NivelAcesso,
                    request.Login,
                    request.Senha),
                cancellationToken).NoSync());

            // No PessoaCadastrada means registration was rejected; the rejection events are
            // returned and the language step is skipped.
            var pessoaCadastrada = eventos.FirstOfTypeOrDefault<PessoaCadastrada>();

            if (pessoaCadastrada == null)
                return eventos;

            // A null Idioma leaves the language unchanged and returns only the registration
            // events.
            if (request.Idioma != null)
            {
                eventos.AddRange(
                    await bus.Send(
                        new AlterarIdiomaPessoa(pessoaCadastrada.Identidade, request.Idioma),
                        cancellationToken).NoSync());
            }

            return eventos;
        }
    }
}
