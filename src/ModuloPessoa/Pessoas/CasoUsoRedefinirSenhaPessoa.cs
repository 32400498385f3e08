/*
 * Changes a person's password with the same restore, change and save sequence used for logins. A
 * missing person yields PessoaNaoEncontrada, and an unchanged password yields an empty result with
 * nothing saved; otherwise the aggregate is saved in a unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Resultado = Solribex.Dominio.Aplicacao.Resultado;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoRedefinirSenhaPessoa :
        CommandHandler<RedefinirSenhaPessoa>
    {
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoRedefinirSenhaPessoa(
            RepositorioPessoa repositorioPessoa,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            RedefinirSenhaPessoa request,
            CancellationToken cancellationToken)
        {
            // As with the login, the password value object is created before the lookup, so it is
            // built even for an unknown identity.
            var senhaUsuario = new SenhaUsuario(request.Senha);
            var pessoa = await repositorioPessoa.Restaurar(new IdentidadePessoa(request.Identidade), cancellationToken).NoSync();

            if (pessoa == null)
                return Resultado.Evento(new PessoaNaoEncontrada(request.Identidade));

            var eventos = pessoa.RedefinirSenha(senhaUsuario);

            // Only the presence of NenhumaAlteracaoFoiRealizada is tested; other events from
            // RedefinirSenha are not returned to the caller.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioPessoa.Salvar(pessoa, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event carries only the identity, so the new password never leaves this handler
            // through its result.
            return Resultado.Evento(new SenhaPessoaRedefinida(request.Identidade));
        }
    }
}
